/*
 * Registration variant of the SMS-code flow in SmsCodeViewModel. It holds the registration form
 * values and uses App.Auth.ClientLoginId to choose whether registration and verification go by
 * email or by phone. AskForCodeAsync submits the registration and then stores the password in
 * settings, and VerifyCodeRoutineAsync completes it with SmsCode. As in the recovery popup, the
 * constructor subscribes to MSG_RECEIVED_OTP for OTPHandler, and Dispose(true) unsubscribes.
 */
using System;
using System.Threading.Tasks;
using Cyvito.Models;
using Cyvito.ViewModels.Abstract;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Popup
{
    public class FinishRegistrationPopupViewModel : SmsCodeViewModel
    {
        private string _code;
        private string _phone;
        private string _email;
        private string _password;
        private string _name;
        private string _surname;
        private int _regionId;
        private bool disposed;
        public FinishRegistrationPopupViewModel()
        {
            // Inherited flag, set in the constructor so it holds before Init runs.
            isRegistration = true;
            MessagingCenter.Subscribe<string>(this, $"{MsgCenterMsg.MSG_RECEIVED_OTP}", (msg) =>
            {
                OTPHandler(msg);
            });
        }

        public override string FinishRegistrationText => Resources.LocalizationString.FinishRegistrationPage_RegisterButtonText;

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

        public string Email
        {
            get => _email;
            set
            {
                if (string.Equals(_email, value, StringComparison.Ordinal)) return;

                _email = value;
                OnPropertyChanged(nameof(Email));
            }
        }
        public string Password
        {
            get => _password;
            set
            {
                if (string.Equals(_password, value, StringComparison.Ordinal)) return;

                _password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal)) return;

                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }
        public string Surname
        {
            get => _surname;
            set
            {
                if (string.Equals(_surname, value, StringComparison.Ordinal)) return;

                _surname = value;
                OnPropertyChanged(nameof(Surname));
            }
        }
        /// <summary>
        /// Defaults to 0 until set, and 0 is sent as is if the caller never assigns it.
        /// </summary>
        public int RegionId
        {
            get => _regionId;
            set
            {
                if (_regionId == value) return;

                _regionId = value;
                OnPropertyChanged(nameof(RegionId));
            }
        }

        public override async Task<bool> Init()
        {
            if (!await base.Init())
            {
                Dismiss(null);
                return false;
            }

            RefreshTimer();
            return true;
        }

        public override async Task AskForCodeAsync()
        {
            // Exact match with "email"; any other value, null included, takes the phone path. Both
            // calls receive the full set of form values.
            if (App.Auth.ClientLoginId == "email")
                await App.RoamingService.AddClientAppEmail(Code, Phone, Password, RegionId, Email, Name, Surname);
            else
                await App.RoamingService.AddClientAppPhone(Code, Phone, Password, RegionId, Email, Name, Surname);
            // Reached only when the registration call returns without throwing, so a failed
            // request leaves the stored password unchanged.
            App.Settings.UserPassword = Password;
        }

        protected override async Task VerifyCodeRoutineAsync()
        {
            // Same check as in AskForCodeAsync, so ClientLoginId must not change between the two
            // steps. The email path verifies with Email and Password, and the phone path with
            // Code, Phone and Password.
            if (App.Auth.ClientLoginId == "email")
                await App.Auth.FinregClientAppEmail(Email, Password, SmsCode);
            else
                await App.Auth.FinregClientAppPhone(Code, Phone, Password, SmsCode);
        }

        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Same pattern as the recovery popup: the base is disposed first, and the OTP subscription
        /// is removed once, only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (!disposed)
                if (disposing)
                    MessagingCenter.Unsubscribe<string>(this, $"{MsgCenterMsg.MSG_RECEIVED_OTP}");

            disposed = true;
        }

        ~FinishRegistrationPopupViewModel()
        {
            Dispose(false);
        }
    }
}
