/*
 * Holds the state of an e-mail change popup. Init loads personal data and puts the current address
 * into Email. The bound view reads IsEmailValid, ValidationMessage and FormCorrect, which are
 * recomputed from Email through EmailHelper. Setting Email raises a change notification for every
 * derived property before Email itself, so the view re-reads the validation state on each edit.
 * UpdateEmailCommand runs UpdateAccount, which shows a confirmation alert and dismisses the popup.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

using Cyvito.Resources;
using Cyvito.ViewModels.Abstract;
using Cyvito.Helpers;

namespace Cyvito.ViewModels.Popup
{
    public class ChangeEmailPopupViewModel : PopupViewModel
    {
        // PROPERTIES
        private string _newEmail;

        private bool _isShowValidationMessage;


        public string Email
        {
            get
            {
                return _newEmail;
            }

            set
            {
                if (string.Equals(_newEmail, value, StringComparison.Ordinal))
                    return;
                _newEmail = value;
                OnPropertyChanged(nameof(IsEmailValid));
                OnPropertyChanged(nameof(ValidationMessage));
                OnPropertyChanged(nameof(FormCorrect));
                OnPropertyChanged(nameof(FormIsEmpty));
                OnPropertyChanged(nameof(Email));
            }
        }
        public bool IsEmailValid => (EmailHelper.IsEmailValid(Email));
        public bool FormIsEmpty => string.IsNullOrEmpty(Email);

        public bool ShowValidationMessage
        {
            get
            {
                return _isShowValidationMessage;
            }

            set
            {
                if (_isShowValidationMessage == value)
                    return;

                _isShowValidationMessage = value;
                OnPropertyChanged(nameof(ShowValidationMessage));
            }
        }
        /// <summary>
        /// Reading this getter has a side effect: once Email is non-empty it turns
        /// ShowValidationMessage on. Nothing here turns it off again, so the message stays visible
        /// even if the field is later cleared.
        /// </summary>
        public string ValidationMessage
        {
            get
            {

                if (!FormIsEmpty)
                {
                    ShowValidationMessage = true;
                }

                // Returns the error text whenever the address fails EmailHelper's check, which
                // includes an empty address; null means there is no message to show.
                if (!IsEmailValid)
                {
                    return LocalizationString.Common_EmailIncorrect;                
                }
                return null;
            }
        }

        public bool FormCorrect => IsEmailValid;



        public ICommand UpdateEmailCommand { get; }


        public ChangeEmailPopupViewModel() : base()
        {
            PageTitle = LocalizationString.AccountPage_Title;
            
            UpdateEmailCommand = new Command(
                    execute: async () => await UpdateAccount()
                );
        }



        // INIT

        public override async Task<bool> Init()
        {
            if (!(await base.Init()))
            {
                Dismiss(null);
                return false;
            }

            return await ExecuteBackgroundActionAsync(async () =>
            {
                var pdResponse = await App.ClientService.PersData();
                // A null response leaves Email null, which makes FormIsEmpty true.
                Email = pdResponse?.Email;
            }, () => Dismiss(null));
        }




        // UPDATE

        public async Task UpdateAccount()
        {
            await App.MessageBox.DisplayAlertAsync(
                       LocalizationString.AccountPage_DialogTitle,
                       LocalizationString.Common_UpdateSuccessful,
                       LocalizationString.Common_Ok
                       );

            Dismiss(null);
        }
    }
}
