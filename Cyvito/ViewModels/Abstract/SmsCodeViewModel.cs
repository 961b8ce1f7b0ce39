using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Cyvito.Resources;
using Cyvito.Services;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Abstract
{
    /// <summary>
    /// Base of the popups that finish a step with a code sent by SMS (registration, password
    /// recovery). The code is typed or taken from a received SMS; it can be sent again once the
    /// countdown has run out.
    /// </summary>
    public abstract class SmsCodeViewModel : PopupViewModel
    {
        /// <summary>
        /// Seconds before the code may be sent again.
        /// </summary>
        const int ResendDelaySeconds = 60;

        /// <summary>
        /// Set by the registration popup; the outcome is then logged as a registration step.
        /// </summary>
        protected bool isRegistration;

        int secondsLeft;
        bool timerRunning;
        bool disposed;

        protected SmsCodeViewModel()
        {
            SendCode = new Command(async () => await SendCodeAsync(), () => CanSendCode);
            FinishRegistration = new Command(async () => await FinishRegistrationAsync(), () => CanFinishRegistration);
            Cancel = new Command(() => Dismiss(null));
        }

        public abstract string FinishRegistrationText { get; }

        string _smsCode;
        public string SmsCode
        {
            get => _smsCode;
            set
            {
                if (!SetProperty(ref _smsCode, value)) return;
                OnPropertyChanged(nameof(CanFinishRegistration));
                ((Command)FinishRegistration).ChangeCanExecute();
            }
        }

        public bool CanFinishRegistration => !string.IsNullOrWhiteSpace(SmsCode);

        public bool CanSendCode => secondsLeft == 0;

        public bool IsCountingTextVisible => secondsLeft > 0;

        public string CountingText => IsCountingTextVisible ? string.Format(LocalizationString.FinishRegistrationPage_CountingTextFormat, secondsLeft) : "";

        public ICommand SendCode { get; }

        public ICommand FinishRegistration { get; }

        public ICommand Cancel { get; }

        /// <summary>
        /// Sends the code again.
        /// </summary>
        public abstract Task AskForCodeAsync();

        /// <summary>
        /// Checks SmsCode with the server and signs in.
        /// </summary>
        protected abstract Task VerifyCodeRoutineAsync();

        /// <summary>
        /// Takes the code out of a received SMS: its first group of digits.
        /// </summary>
        protected void OTPHandler(string message)
        {
            var code = Regex.Match(message ?? "", @"\d+").Value;
            if (!string.IsNullOrEmpty(code))
                SmsCode = code;
        }

        /// <summary>
        /// Starts the resend countdown again; one timer runs at a time.
        /// </summary>
        protected void RefreshTimer()
        {
            SetSecondsLeft(ResendDelaySeconds);
            if (timerRunning) return;
            timerRunning = true;
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                timerRunning = !disposed && secondsLeft > 1;
                SetSecondsLeft(disposed ? 0 : secondsLeft - 1);
                return timerRunning;
            });
        }

        void SetSecondsLeft(int value)
        {
            secondsLeft = value;
            OnPropertyChanged(nameof(CanSendCode));
            OnPropertyChanged(nameof(IsCountingTextVisible));
            OnPropertyChanged(nameof(CountingText));
            ((Command)SendCode).ChangeCanExecute();
        }

        async Task SendCodeAsync()
        {
            if (await ExecuteBackgroundActionAsync(AskForCodeAsync))
                RefreshTimer();
        }

        /// <summary>
        /// A refused code shows the server's message and leaves the popup open. The sign-in that
        /// follows a good code may still fail its checks (AuthService logs out and says why), so
        /// only a signed-in result closes the popup and goes home.
        /// </summary>
        async Task FinishRegistrationAsync()
        {
            var ok = await ExecuteBackgroundActionAsync(VerifyCodeRoutineAsync, () =>
            {
                if (isRegistration) App.Log.LogEvent(LogEvent.RegisterIncorrectCode);
            });
            if (!ok || !App.Auth.IsAppAuthorized) return;

            App.Log.LogEvent(isRegistration ? LogEvent.RegisterSuccess2 : LogEvent.PasswordRecovery);
            Dismiss(true);
            await App.Nav.GoHome();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            disposed = true;
        }
    }
}
