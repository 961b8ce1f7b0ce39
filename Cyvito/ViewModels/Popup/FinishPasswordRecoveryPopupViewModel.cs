/*
 * Supplies the password-recovery steps of the SMS-code flow in SmsCodeViewModel: the call that
 * requests a code and the call that verifies it. Code, Phone and NewPassword hold the values that
 * both calls send. The constructor subscribes to MSG_RECEIVED_OTP so a received one-time code goes
 * to OTPHandler, and Dispose(true) removes that subscription.
 */
using System;
using System.Threading.Tasks;
using Cyvito.Models;
using Cyvito.ViewModels.Abstract;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Popup
{
    public class FinishPasswordRecoveryPopupViewModel : SmsCodeViewModel
    {
        private string _code;
        private string _phone;
        private string _newPassword;
        private bool disposed;

        public FinishPasswordRecoveryPopupViewModel()
        {
            // Subscribed with this instance as the subscriber, which pairs with the Unsubscribe in
            // Dispose(true).
            MessagingCenter.Subscribe<string>(this, $"{MsgCenterMsg.MSG_RECEIVED_OTP}", (msg) =>
            {
                OTPHandler(msg);
            });
        }

        public override string FinishRegistrationText => Resources.LocalizationString.FinishRegistrationPage_ContinueButtonText;

        public string Code
        {
            get => _code;
            set
            {
                if (string.Equals(_code, value, StringComparison.Ordinal)) return;

                _code = value;
                OnPropertyChanged(nameof(Code));
            }
        }

        public string Phone
        {
            get => _phone;
            set
            {
                if (string.Equals(_phone, value, StringComparison.Ordinal)) return;

                _phone = value;
                OnPropertyChanged(nameof(Phone));
            }
        }

        public string NewPassword
        {
            get => _newPassword;
            set
            {
                if (string.Equals(_newPassword, value, StringComparison.Ordinal)) return;

                _newPassword = value;
                OnPropertyChanged(nameof(NewPassword));
            }
        }

        public override async Task<bool> Init()
        {
            if (!await base.Init())
            {
                Dismiss(null);
                return false;
            }

            // Starts the inherited timer only after the base Init has succeeded.
            RefreshTimer();
            return true;
        }

        public override async Task AskForCodeAsync()
        {
            // The same three values are sent again at verification, together with SmsCode, so they
            // should not change in between.
            await App.RoamingService.ForgotPassword(Code, Phone, NewPassword);
        }

        protected override async Task VerifyCodeRoutineAsync()
        {
            await App.Auth.FinishPasswordRecovery(Code, Phone, NewPassword, SmsCode);
        }

        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Unsubscribes only on an explicit Dispose and only once; the finalizer path just calls
        /// the base and sets the flag.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (!disposed)
                if (disposing)
                    MessagingCenter.Unsubscribe<string>(this, $"{MsgCenterMsg.MSG_RECEIVED_OTP}");

            disposed = true;
        }

        ~FinishPasswordRecoveryPopupViewModel()
        {
            Dispose(false);
        }
    }
}
