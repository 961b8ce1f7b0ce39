using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Cyvito.ApiModel.Client;
using Cyvito.ViewModels.Abstract;
using Xamarin.Forms;
using Cyvito.Resources;
using System.Windows.Input;

namespace Cyvito.ViewModels.Page
{
    /// <summary>
    ///   Модель представления для страницы установки льгот для лица без ДУЛ.
    /// </summary>
    public class PrivPageViewModel : PageViewModel
    {
        #region Backing variables

        /// <summary>
        ///   Идентификатор лица без ДУЛ. Если 0 - льготы для клиента.
        /// </summary>
        int _idId = 0;

        private ICommand _concessionCommand;
        private ICommand _docCommand;
        private ObservableCollection<Priv> _priv;
        private Priv _selectedPriv;
        private ObservableCollection<ListPrivDoctypesResponse> _docs;
        private ListPrivDoctypesResponse _selectedDoc;
        private bool _isDocPickerVisible;
        private bool _isDocVisible;
        private string docSer;
        private string docNum;
        private DateTime docDate;
        #endregion

        #region Bindable properties

        public ICommand ChangePriv { get; }

        /// <summary>
        ///   Команда сохранения выбранной льготы и данных документа.
        /// </summary>
        public Command SetPrivCommand { get; }

        public ICommand ConcessionCommand { get => _concessionCommand; set { if (Equals(_concessionCommand, value)) return; _concessionCommand = value; OnPropertyChanged(); } }

        public ICommand DocCommand { get => _docCommand; set { if (Equals(_docCommand, value)) return; _docCommand = value; OnPropertyChanged(); } }

        /// <summary>
        ///   Список доступных льгот
        /// </summary>
        public ObservableCollection<Priv> Priv { get => _priv; set { if (Equals(_priv, value)) return; _priv = value; OnPropertyChanged(); } }
        /// <summary>
        ///   Выбранная льгота
        /// </summary>
        public Priv SelectedPriv { get => _selectedPriv; set { if (Equals(_selectedPriv, value)) return; _selectedPriv = value; OnPropertyChanged(); } }
        /// <summary>
        ///   Список видов документов для выбранной льготы
        /// </summary>
        public ObservableCollection<ListPrivDoctypesResponse> Docs
        {
            get => _docs;
            set
            {
                if (Equals(_docs, value)) return;
                _docs = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        ///   Выбранный вид документа
        /// </summary>
        public ListPrivDoctypesResponse SelectedDoc { get => _selectedDoc; set { if (Equals(_selectedDoc, value)) return; _selectedDoc = value; OnPropertyChanged(); } }
        /// <summary>
        ///   Видимость пикера видов документов
        /// </summary>
        public bool IsDocPickerVisible
        {
            get => _isDocPickerVisible;
            set
            {
                if (_isDocPickerVisible == value) return;
                _isDocPickerVisible = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        ///   Видимость данных о документе
        /// </summary>
        public bool IsDocVisible
        {
            get => _isDocVisible;
            set
            {
                if (_isDocVisible == value) return;
                _isDocVisible = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        ///   Серия документа
        /// </summary>
        public string DocSer
        {
            get => docSer;
            set
            {
                if (string.Equals(docSer, value, StringComparison.Ordinal)) return;
                this.docSer = value;
                OnPropertyChanged();
                SetPrivCommand?.ChangeCanExecute();
            }
        }

        /// <summary>
        ///   Номер документа
        /// </summary>
        public string DocNum
        {
            get => docNum;
            set
            {
                if (string.Equals(docNum, value, StringComparison.Ordinal)) return;
                this.docNum = value;
                OnPropertyChanged();
                SetPrivCommand?.ChangeCanExecute();
            }
        }

        /// <summary>
        ///   Дата выпуска документа
        /// </summary>
        public DateTime DocDate
        {
            get => docDate;
            set
            {
                if (DateTime.Equals(docDate, value)) return;
                this.docDate = value;
                OnPropertyChanged();
                SetPrivCommand?.ChangeCanExecute();
            }
        }

        /// <summary>
        ///   Ограничение на выбор даты в календаре
        /// </summary>
        public DateTime StartDate { get; }

        /// <summary>
        ///   Ограничение на выбор даты в календаре
        /// </summary>
        public DateTime StartEnd { get; }

        #endregion

        /// <summary>
        ///   Конструктор модели представления PrivPageViewModel
        /// </summary>
        /// <param name="idID">If of ID to be updated with concession</param>
        public PrivPageViewModel(int idID)
        {
            // Calendar bounds run from today to a hundred years ahead. SaveCanExecute also demands
            // a date after today, so today itself can never be saved.
            StartDate = DateTime.Now.Date;
            StartEnd = DateTime.Now.AddYears(100).Date;
            PageTitle = LocalizationString.Common_Concession;

            // SetPriv takes the client path for any value not above zero, not only for 0.
            _idId = idID;

            // Save stays disabled until SaveCanExecute passes. The document setters and the
            // concession handler call ChangeCanExecute so it is re-evaluated.
            SetPrivCommand = new Command(async () => await SetPriv(), () => SaveCanExecute());
            ConcessionCommand = new Command<Picker>(ConcessionHandler);
            DocCommand = new Command<Picker>(DocHandler);
        }


        /// <inheritdoc />
		public override async Task<bool> Init()
        {
            // Nothing is requested when the base initialisation fails.
            if (!await base.Init())
                return false;

            return await ExecuteBackgroundActionAsync(
                async () =>
                {
                    // Запрос списка льгот
                    var priv = await App.ClientService.GetPrivileges(_idId);
                    Priv = new ObservableCollection<Priv>(priv);
                }, async () => await App.Nav.PopAsync());
        }

        /// <summary>
        ///   Обработчик при изменении выбора льготы в списке
        /// </summary>
        private async void ConcessionHandler(Picker e)
        {
            if (e?.SelectedItem == null)
                return;

            // This re-evaluates save against the Docs list of the previous concession. The resets
            // below re-evaluate it again when a field value changes, and a concession without
            // documents once its list has come.
            SetPrivCommand?.ChangeCanExecute();

            // Если выбрали первый пункт <нет льготы>, то документ не нужен
            if (((Priv)e?.SelectedItem).Priv_id == 0)
            {
                // Docs keeps the previous concession's list. SaveCanExecute ignores it because
                // Priv_id 0 always passes.
                IsDocPickerVisible = false;
                IsDocVisible = false;
                SelectedDoc = null;
                DocSer = "";
                DocNum = "";
                DocDate = DateTime.Now;
            }
            else
            {
                // The request reads SelectedPriv rather than the picker item, so the binding must
                // already hold the new selection.
                await ExecuteBackgroundActionAsync(
                    async () =>
                    {
                        // Запрос списка документов для выбранной льготы
                        var docs = await App.ClientService.ListPrivDoctypes(SelectedPriv.Priv_id);
                        // A null reply becomes an empty list, which the check below and
                        // SaveCanExecute both treat as a concession without documents.
                        Docs = new ObservableCollection<ListPrivDoctypesResponse>(docs ?? new List<ListPrivDoctypesResponse>());
                    });

                if (Docs?.Count == 0) // Если для данной льготы нет документа, то дополнительных действий не нужно. Просто запоминаем выбранную льготу
                {
                    IsDocPickerVisible = false;
                    IsDocVisible = false;
                    SelectedDoc = null;
                    DocSer = "";
                    DocNum = "";
                    DocDate = DateTime.Now;
                    SetPrivCommand?.ChangeCanExecute();
                }
                else
                {
                    // Clears the document chosen for the previous concession so its data cannot be
                    // sent with the new one. DocDate set to now fails the after-today rule, so the
                    // user must pick a date.
                    SelectedDoc = null;
                    IsDocPickerVisible = true;
                    IsDocVisible = false;
                    DocSer = "";
                    DocNum = "";
                    DocDate = DateTime.Now;
                }
            }
        }

        /// <summary>
        ///   Обработчик при изменении выбора документа в списке
        /// </summary>
        private void DocHandler(Picker e)
        {
            if (e?.SelectedItem == null)
                return;
            // Switching document type discards the series, number and date typed for the previous
            // type.
            DocSer = "";
            DocNum = "";
            DocDate = DateTime.Now;
            IsDocVisible = true;
        }

        /// <summary>
        ///   Запрос на добавление льготы как к клиенту, так и к лицу без ДУЛ
        /// </summary>
        private async Task SetPriv()
        {
            // Если изменение льготы закроет все электронные документы, то выводится предупреждение 
            if (SelectedDoc != null)
            {
                // Cancel aborts before any request. With no document type chosen, the change is
                // saved without asking.
                if (!await App.MessageBox.DisplayAlertAsync(null, LocalizationString.PrivPage_Warning, LocalizationString.Common_Ok, LocalizationString.Common_Cancel))
                    return;
            }

            if (await ExecuteBackgroundActionAsync(
                async () =>
                {
                    if (_idId > 0) // Изменение льгот для ЛБД
                    {
                        // DocType is null when the concession needs no document. Series and number
                        // are sent as they stand.
                        await App.ClientService.SetIdPriv(DocNum, DocSer, SelectedDoc?.DocType, SelectedPriv.Priv_id, DocDate, _idId);
                    }
                    else // Изменение льгот для клиента
                    {
                        await App.ClientService.SetClientPriv(DocNum, DocSer, SelectedDoc?.DocType, SelectedPriv.Priv_id, DocDate);
                    }
                }))
            {
                await App.MessageBox.DisplayAlertAsync(LocalizationString.AccountPage_DialogTitle, LocalizationString.Common_UpdateSuccessful, LocalizationString.Common_Ok);
                // Other screens are told to reload before this page is popped.
                MessagingCenter.Send(this, $"{Models.MsgCenterMsg.MSG_REFRESH_IDENTIFIER_DETAILS}");
                MessagingCenter.Send(this, $"{Models.MsgCenterMsg.MSG_REFRESH_PERSDATA}");
                await App.Nav.PopAsync();
            }
        }
        /// <summary>
        ///   Проверка возможности сохранения сделанных изменений в информации о документах и льготах
        /// </summary>
        /// <returns>Можно ли сохранить = true / Нельзя = false </returns>
        private bool SaveCanExecute()
        {
            if (SelectedPriv != null) // если выбрана льгота, то для неё указаны доп-данные или данные не нужны
            {
                if (SelectedPriv.Priv_id != 0)
                {
                    // A null Docs counts as requiring a document, so save stays off until the list
                    // has loaded and a type is picked.
                    if (Docs?.Count != 0) // если документы используются
                    {
                        // Series is optional and number is required. The date must be strictly
                        // after today: today's date fails, tomorrow's passes.
                        if ((SelectedDoc != null && !string.IsNullOrEmpty(DocNum)) && DocDate.Date > DateTime.Now.Date)
                            return true;
                        return false;
                    }
                    return true;
                }
                return true;
            }
            // No concession has been selected yet, so there is nothing to save.
            return false;
        }

    }
}
