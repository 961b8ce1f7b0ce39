/*
 * Drives an account-closure confirmation popup. Init loads a warning text from the client service
 * into ConfirmationText, CancelCommand only dismisses, and CloseAccountCommand submits a removal
 * request. After an accepted request it shows an acknowledgement, tries to log out, goes home and
 * dismisses.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Cyvito.Resources;
using Cyvito.ViewModels.Abstract;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Popup
{
    public class CloseAccountPopupViewModel : PopupViewModel
    {
        private string _confirmationText;

        public CloseAccountPopupViewModel()
        {
            PageTitle = LocalizationString.CloseAcountPage_Title;
            CloseAccountCommand = new Command(async () => await CloseAccount());
            CancelCommand = new Command(() => Dismiss(null));
        }

        public ICommand CancelCommand { get; }

        public ICommand CloseAccountCommand { get; }

        public string ConfirmationText
        {
            get => _confirmationText;
            set
            {
                if (string.Equals(_confirmationText, value, StringComparison.Ordinal)) return;

                _confirmationText = value;
                OnPropertyChanged(nameof(ConfirmationText));
            }
        }

        public override async Task<bool> Init()
        {
            if (!await base.Init())
            {
                Dismiss(null);
                return false;
            }

            // Init returns the helper's bool; a failed fetch leaves ConfirmationText as it was and
            // returns false without dismissing.
            return await ExecuteBackgroundActionAsync(async () => ConfirmationText = await App.ClientService.GetClientRemoveWarning());
        }

        public async Task CloseAccount()
        {
            // When the request fails, nothing follows and the popup stays open.
            if (await ExecuteBackgroundActionAsync(async () => await App.ClientService.AddClientRemoveReq()))
            {
                await App.MessageBox.DisplayAlertAsync("", LocalizationString.CloseAccountPage_Accepted, LocalizationString.Common_Ok);
                // Logout errors are swallowed so that navigation home and dismissal still run once
                // the request has been accepted.
                try
                {
                    await App.Auth.Logout();
                }
                catch
                {
                }

                await App.Nav.GoHome();
                Dismiss(null);
            }
        }
    }
}
