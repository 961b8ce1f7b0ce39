/*
 * Settings screen view model with commands that open popups for password, email, language, theme,
 * push settings and account closing, plus a fingerprint login toggle. Init shows the toggle only
 * on a device with biometrics and a registered, authorized login, then loads the stored flag into
 * it. Turning the toggle on while App.Settings.IsFingerPrint is off runs FingerPrintHandler, which
 * prompts for authentication and writes the outcome back to the setting and the toggle; turning it
 * off clears the setting at once. The MessagingCenter subscription made in the constructor resyncs
 * the toggle when the fingerprint popup completes and is removed by Dispose(true).
 */
using Cyvito.Helpers;
using Cyvito.Models;
using Cyvito.Resources;
using Cyvito.Services;
using MonkeyCache.SQLite;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Page
{
    public class SettingsPageViewModel : ViewModels.Abstract.PageViewModel
    {
        bool isFingerprintVisible;
        public ICommand ChangePassword { get; }
        public ICommand ChangeEmail { get; }
        public ICommand ChangeLanguage { get; }
        public ICommand ChangeTheme { get; }
        public ICommand ChangePush { get; }
        public ICommand CloseAccount { get; }

        public ICommand FingerPrintCommand { get; }

        /// <summary>
        /// Read from App.Auth on each access.
        /// </summary>
        public bool IsAuthorized => App.Auth.IsAppAuthorized;

        public bool IsAuthorizedRegistered => App.Auth.CurrentLoginType == Services.AuthService.LoginType.Registered && App.Auth.IsAppAuthorized;

        public bool IsFingerprintVisible
        {
            get { return isFingerprintVisible; }
            set
            {
                // The guard keeps the page from being notified when the value has not changed.
                if (isFingerprintVisible == value) return;
                isFingerprintVisible = value;
                OnPropertyChanged(nameof(IsFingerprintVisible));
            }
        }

        /// <summary>
        /// Setting this field directly skips the setter's prompt, setting write and logging.
        /// </summary>
        public bool _isFingerprintChecked = false;
        /// <summary>
        /// Its token is passed to AuthenticateAsync.
        /// </summary>
        private readonly System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();

        public bool IsFingerprintChecked
        {
            get { return _isFingerprintChecked; }
            set
            {
                if (_isFingerprintChecked == value) return;
                // The value is stored before the command runs because FingerPrintHandler returns
                // at once unless IsFingerprintChecked is already true.
                SetProperty(ref _isFingerprintChecked, value);
                // When the stored flag is already on, as when Init loads true, checking the box
                // does not prompt again.
                if (value && !App.Settings.IsFingerPrint)
                {
                    FingerPrintCommand?.Execute(null);
                }
                else if (!value)
                {
                    // Turning the toggle off needs no authentication and takes effect at once.
                    App.Settings.IsFingerPrint = false;
                    App.Log.LogEvent(LogEvent.TouchIdAuthDisabled, nameof(IsFingerprintChecked));
                }
            }
        }


        public SettingsPageViewModel()
        {
            PageTitle = Resources.LocalizationString.Settings;

            ChangePassword = new Command(async() => await App.Nav.ShowChangePasswordPopup());
            ChangeEmail = new Command(async () => await App.Nav.ShowChangeEmailPopup());
            ChangeLanguage = new Command(async () => await App.Nav.ShowChangeLanguagePopup());
            ChangeTheme = new Command(async () => await App.Nav.ShowChangeThemePopup());
            ChangePush = new Command(async () => await App.Nav.ShowChangePushSettingsPopup());
            FingerPrintCommand = new Command(async () => await FingerPrintHandler());
            CloseAccount = new Command(async () => await App.Nav.ShowCloseAccountPopup());

            // The popup may change App.Settings.IsFingerPrint, so the toggle is reloaded from it
            // when the popup reports completion.
            MessagingCenter.Subscribe<Popup.FingerprintPopupViewModel>(this, $"{MsgCenterMsg.MSG_FINGERPRINT_COMPLETE}", (sender) => {
                IsFingerprintChecked = App.Settings.IsFingerPrint;
            });
        }

        public override async Task<Boolean> Init()
        {
            if (!await base.Init()) return false;

            bool isFingerAvailable = await CrossFingerprint.Current.IsAvailableAsync(true);
            // Shown only if biometrics are available and the user is logged in with a registered
            // account.
            IsFingerprintVisible = isFingerAvailable && App.Auth.CurrentLoginType == Services.AuthService.LoginType.Registered && App.Auth.IsAppAuthorized;
            // If the stored flag is true, the setter sees it is already on and does not prompt.
            IsFingerprintChecked = App.Settings.IsFingerPrint;

            return true;
        }

        private async Task FingerPrintHandler()
        {
            // Returns if the box was unchecked before the command ran.
            if (!IsFingerprintChecked) return;

            var availability = await CrossFingerprint.Current.GetAvailabilityAsync(true);

            if (availability == Plugin.Fingerprint.Abstractions.FingerprintAvailability.Available)
            {
                // Availability is awaited first, so this check stops a prompt from opening after
                // the page has been disposed.
                if (disposed) return;
                // AllowAlternativeAuthentication lets the user confirm with a device fallback such
                // as a passcode instead of a fingerprint.
                var conf = new AuthenticationRequestConfiguration(LocalizationString.FingerprintPage_Touch, LocalizationString.FingerprintPage_Touch)
                {
                    AllowAlternativeAuthentication = true
                };
                var result = await CrossFingerprint.Current.AuthenticateAsync(conf, cts.Token);

                // A null result counts as a failure.
                if (result != null && result.Authenticated)
                {
                    App.Settings.IsFingerPrint = true;
                    App.Log.LogEvent(LogEvent.TouchIdAuthEnabled, nameof(FingerPrintHandler));
                }
                else
                {
                    App.Settings.IsFingerPrint = false;
                }
                // On success the toggle already holds true and the setter returns early. On
                // failure the setter takes its off branch, which writes false again and logs
                // TouchIdAuthDisabled.
                IsFingerprintChecked = App.Settings.IsFingerPrint;
            }
            else if (availability == FingerprintAvailability.NoFingerprint || availability == FingerprintAvailability.NoPermission)
            {
                // Any other availability result leaves both the setting and the toggle unchanged.
                App.Settings.IsFingerPrint = false;
                // This goes through the setter, so its off branch also logs TouchIdAuthDisabled.
                IsFingerprintChecked = false;
                await App.MessageBox.DisplayAlertAsync(null, LocalizationString.FingerprintPage_AddFinger, LocalizationString.Common_Ok);
                return;
            }
        }

        #region Dispose

        /// <summary>
        /// Set once by Dispose and checked by FingerPrintHandler before it prompts.
        /// </summary>
        bool disposed;

        ~SettingsPageViewModel()
        {
            // A finalizer call passes false, so Dispose skips the MessagingCenter unsubscribe.
            Dispose(false);
        }

        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (!disposed)
            {
                if (disposing)
                {
                    // The unsubscribe runs only on an explicit Dispose.
                    MessagingCenter.Unsubscribe<Popup.FingerprintPopupViewModel>(this, $"{MsgCenterMsg.MSG_FINGERPRINT_COMPLETE}");
                }
                disposed = true;
            }
        }

        #endregion Dispose
    }
}
