/*
 * Shows the user's registered vehicles and lets them add or delete one. Init and the add-vehicle
 * message both call ReloadHandler, which fetches the list from App.ClientService and replaces
 * Items as a whole. Selecting an entry enables DeleteCommand, which asks for confirmation, removes
 * the vehicle by VehId and reloads. Dispose ends the message subscription made in the constructor.
 */
using Cyvito.ApiModel.Client.Parking;
using Cyvito.Models;
using Cyvito.Resources;
using Cyvito.ViewModels.Abstract;
using Cyvito.ViewModels.Popup;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Page
{
    public class VehiclesPageViewModel : PageViewModel
    {
        #region --- Command
        public Command DeleteCommand { get; }
        /// <summary>
        /// Only opens the popup; the list is refreshed later by the MSG_ADD_VEHICLE subscription,
        /// not here.
        /// </summary>
        public ICommand AddCommand { get; } = new Command(async () =>
        {
            await App.Nav.ShowAddVehiclePopup();
        });
        #endregion

        #region --- Property
        /// <summary>
        /// 登録済みの車種一覧
        /// </summary>
        public ObservableCollection<ListVehicleResponse> Items
        {
            get => _items;
            set
            {
                if (Equals(Items, value)) return;
                _items = value;
                // IsPlaceholderVisible depends on Items, so it is raised whenever the collection
                // is replaced; adding or removing elements in place would not raise it.
                OnPropertyChanged(nameof(IsPlaceholderVisible));
                OnPropertyChanged(nameof(Items));
            }
        }

        /// <summary>
        /// Listで選択されているアイテム（エントリーがクリックされたときにセットされる。削除時に利用する）
        /// </summary>
        public ListVehicleResponse SelectedItem
        {
            get => selectedItem;
            set
            {
                if (Equals(selectedItem, value)) return;
                SetProperty(ref selectedItem, value);
                // The command's enabled state is cached by Xamarin.Forms, so it must be
                // re-evaluated whenever the selection changes.
                DeleteCommand?.ChangeCanExecute();
                OnPropertyChanged(nameof(IsDeleteEnabled));
            }
        }

        /// <summary>
        /// Listにアイテムがない場合に表示するPlaceholderの表示状態
        /// </summary>
        public bool IsPlaceholderVisible => Items == null || Items.Count == 0;

        /// <summary>
        /// Listでアイテムが選択されている場合に有効になる削除ボタンの表示状態
        /// </summary>
        public bool IsDeleteEnabled => SelectedItem != null;
        #endregion

        #region --- Private Field
        private ObservableCollection<ListVehicleResponse> _items = new ObservableCollection<ListVehicleResponse>();
        private ListVehicleResponse selectedItem;
        private bool disposed;
        #endregion

        public VehiclesPageViewModel()
        {
            PageTitle = LocalizationString.Common_Vehicles;
            // The can-execute check reads IsDeleteEnabled, so the command stays disabled until
            // SelectedItem is non-null.
            DeleteCommand = new Command(async () => await DeleteHandler(), () => IsDeleteEnabled);

            //Popup画面で車種追加が実行された場合車種一覧を再取得する
            MessagingCenter.Subscribe<AddVehiclePopupViewModel>(this, $"{MsgCenterMsg.MSG_ADD_VEHICLE}", async _ =>
            {
                await ReloadHandler();
            });
        }

        public override async Task<bool> Init()
        {
            // If base initialisation fails, the list is not loaded and false is passed on to the
            // caller.
            if (!await base.Init()) return false;

            await ReloadHandler();

            return true;
        }

        public async Task DeleteHandler()
        {
            // The selection is checked before the prompt, so no dialog appears when nothing is
            // selected.
            if (SelectedItem == null) return;

            var confirmed = await App.MessageBox.DisplayAlertAsync(null,
                LocalizationString.Common_AreYouSure,
                LocalizationString.Common_Yes,
                LocalizationString.Common_No);

            if (!confirmed) return;

            await ExecuteBackgroundActionAsync(async () =>
            {
                await App.ClientService.RemoveVehicle(SelectedItem.VehId);

                // Reloads after removal so the deleted vehicle disappears; SelectedItem is not
                // cleared here.
                await ReloadHandler();
            });
        }

        private async Task ReloadHandler()
        {
            await ExecuteBackgroundActionAsync(async () =>
            {
                var items = await App.ClientService.ListVehicle();
                // A new collection is assigned rather than refilled, so the Items setter raises
                // both property notifications.
                Items = new ObservableCollection<ListVehicleResponse>(items);
            });
        }

        #region --- Dispose
        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            // The base class is disposed on every call; the disposed flag guards only this class's
            // own cleanup.
            base.Dispose(disposing);

            if (!disposed)
            {
                if (disposing)
                {
                    // 車種追加の通知を購読したままなので、明示的に購読解除する
                    MessagingCenter.Unsubscribe<AddVehiclePopupViewModel>(this, $"{MsgCenterMsg.MSG_ADD_VEHICLE}");
                }

                disposed = true;
            }
        }

        ~VehiclesPageViewModel()
        {
            // With false, the unsubscribe step is skipped and only the disposed flag is set.
            Dispose(false);
        }
        #endregion
    }
}
