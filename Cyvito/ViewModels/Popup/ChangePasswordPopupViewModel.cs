/*
 * Backs a change-password form with three bound password fields, validity flags derived from them,
 * and a command that submits the change. Each field setter raises change notifications for the
 * derived properties that read that field, so the bound view re-reads the flags and the message
 * after every edit. UpdateAccount checks FormCorrect again, sends the change through the
 * background-action helper, and shows an alert and dismisses the popup only when that helper
 * reports success.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Cyvito.Resources;
using Cyvito.ViewModels.Abstract;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Popup
{
    public class ChangePasswordPopupViewModel : PopupViewModel
    {
        private string _oldPassword;
        private string _newPassword;
        private string _newPasswordRepeat;
        private bool _showValidationMessage;

        public ChangePasswordPopupViewModel()
        {
            PageTitle = LocalizationString.AccountPage_Title;
            UpdateAccountCommand = new Command(async () => await UpdateAccount());
        }

        public string OldPassword
        {
            get => _oldPassword;
            set
            {
                // Ordinal comparison with early return, so no notifications are raised when the
                // same text is assigned again.
                if (string.Equals(_oldPassword, value, StringComparison.Ordinal)) return;

                _oldPassword = value;
                // Any new derived property that reads OldPassword must be notified here too, or
                // the view will show a stale value.
                OnPropertyChanged(nameof(IsOldPasswordValid));
                OnPropertyChanged(nameof(ValidationMessage));
                OnPropertyChanged(nameof(FormIsEmpty));
                OnPropertyChanged(nameof(PasswordsAreTheSame));
                OnPropertyChanged(nameof(FormCorrect));
                OnPropertyChanged(nameof(OldPassword));
            }
        }

        public string NewPassword
        {
            get => _newPassword;
            set
            {
                if (string.Equals(_newPassword, value, StringComparison.Ordinal)) return;

                _newPassword = value;
                OnPropertyChanged(nameof(IsNewPasswordValid));
                OnPropertyChanged(nameof(ValidationMessage));
                OnPropertyChanged(nameof(IsNewPasswordRepeatValid));
                OnPropertyChanged(nameof(FormIsEmpty));
                OnPropertyChanged(nameof(PasswordsAreTheSame));
                OnPropertyChanged(nameof(FormCorrect));
                OnPropertyChanged(nameof(NewPassword));
            }
        }

        public string NewPasswordRepeat
        {
            get => _newPasswordRepeat;
            set
            {
                if (string.Equals(_newPasswordRepeat, value, StringComparison.Ordinal)) return;

                _newPasswordRepeat = value;
                // Only the properties that read NewPasswordRepeat are notified; FormIsEmpty and
                // PasswordsAreTheSame ignore it.
                OnPropertyChanged(nameof(IsNewPasswordRepeatValid));
                OnPropertyChanged(nameof(ValidationMessage));
                OnPropertyChanged(nameof(FormCorrect));
                OnPropertyChanged(nameof(NewPasswordRepeat));
            }
        }

        /// <summary>
        /// Null counts as invalid; "abc" fails and "abcd" passes.
        /// </summary>
        public bool IsOldPasswordValid => OldPassword != null && OldPassword.Length >= 4;

        public bool IsNewPasswordValid => NewPassword != null && NewPassword.Length >= 8;

        /// <summary>
        /// Plain string equality: two nulls compare equal, so the repeat counts as valid before
        /// anything is typed, but null and "" do not.
        /// </summary>
        public bool IsNewPasswordRepeatValid => NewPassword == NewPasswordRepeat;

        /// <summary>
        /// The repeat field is ignored, so the form counts as empty while only the repeat field has
        /// text.
        /// </summary>
        public bool FormIsEmpty => string.IsNullOrEmpty(OldPassword) && string.IsNullOrEmpty(NewPassword);

        public bool ShowValidationMessage
        {
            get => _showValidationMessage;
            set
            {
                if (_showValidationMessage == value) return;
                _showValidationMessage = value;
                OnPropertyChanged(nameof(ShowValidationMessage));
            }
        }

        /// <summary>
        /// Reports only the first rule that fails, in order: old length, new length, repeat match,
        /// then old differing from new. For example, old "abc" with new "short" gives the
        /// old-password message even though the new one is also too short. Returns null when every
        /// rule passes.
        /// </summary>
        public string ValidationMessage
        {
            get
            {
                // Reading the message has a side effect: once old or new has text,
                // ShowValidationMessage becomes true, and this getter never sets it back to false.
                if (!FormIsEmpty) ShowValidationMessage = true;
                if (!IsOldPasswordValid)
                    return LocalizationString.PasswordRecoveryPage_OldPasswordLengthIncorrect;
                if (!IsNewPasswordValid)
                    return LocalizationString.PasswordRecoveryPage_NewPasswordLengthIncorrect;
                if (!IsNewPasswordRepeatValid)
                    return LocalizationString.ChangePasswordPage_PasswordsAreNotSame;
                if (OldPassword == NewPassword)
                    return LocalizationString.ChangePasswordPage_PasswordsAreSame;

                return null;
            }
        }

        /// <summary>
        /// Whitespace-only values count as blank, so two identical blank passwords do not count as
        /// the same.
        /// </summary>
        public bool PasswordsAreTheSame => !string.IsNullOrWhiteSpace(OldPassword) && !string.IsNullOrWhiteSpace(NewPassword) && OldPassword == NewPassword;

        /// <summary>
        /// Repeats the ValidationMessage rules and also rejects whitespace-only values. Old
        /// "pass1", new "newpass12", repeat "newpass12" gives true; changing repeat to "newpass1"
        /// gives false.
        /// </summary>
        public bool FormCorrect => !string.IsNullOrWhiteSpace(OldPassword) && !string.IsNullOrWhiteSpace(NewPassword) && !string.IsNullOrWhiteSpace(NewPasswordRepeat) && OldPassword != NewPassword && NewPassword == NewPasswordRepeat && OldPassword.Length >= 4 && NewPassword.Length >= 8;

        public ICommand UpdateAccountCommand { get; }

        public async Task UpdateAccount()
        {
            // Checked again here so the command does nothing when it runs on an invalid form.
            var success = FormCorrect;
            if (success)
                success = await ExecuteBackgroundActionAsync(async () => await App.Auth.ChangePassword(OldPassword, NewPassword));
            if (success)
            {
                await App.MessageBox.DisplayAlertAsync(LocalizationString.AccountPage_DialogTitle, LocalizationString.Common_UpdateSuccessful, LocalizationString.Common_Ok);
                Dismiss(null);
            }
        }
    }
}
