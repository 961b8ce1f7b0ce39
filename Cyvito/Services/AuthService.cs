/*
 * Keeps login state in App.Settings as two credential sets: the active phone, country code, email
 * and password, and a fingerprint copy of them. CurrentLoginType is derived from which of those
 * fields are filled. The login methods call the roaming service and store the response in
 * RoamingData; except in the anonymous branch of TryLogin, they check it with RoamingDataValidate.
 * A failed check calls Logout, and a passed one calls SaveLogin and then CopyLoginToFingerprint.
 * SaveLogin writes the credentials, points App.ApiClient at the response's service URL, applies
 * barcode format and theme and loads client settings, while Logout clears the response, the API
 * client and only the active credentials.
 */
using Cyvito.Models;
using Cyvito.Resources;
using Cyvito.ApiModel.Roaming;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace Cyvito.Services
{
    public class AuthService
    {
        /// <summary>
        /// CurrentLoginType only ever yields Anon, Registered, UnAuthorized or Error. TryLogin acts
        /// on Anon and Registered and returns at once for UnAuthorized and Error.
        /// </summary>
        public enum LoginType
        {
            Anon,
            Registered,
            UnAuthorized,
            Error,
            Guest,
            GuestAndRegistered,
            TicketRecharge,
        }

        #region api options

        /// <summary>
        /// Holds the latest login response. Every login method replaces it, and Logout and an
        /// Unauthorized reply seen by CacheService reset it to an empty instance, which makes
        /// IsAppAuthorized false.
        /// </summary>
        public CheckLoginAppResponse RoamingData { get; set; } = new CheckLoginAppResponse();

        /// <summary>
        /// A session exists only once a response carried a non-empty ClientId; the empty instance
        /// set by Logout has none.
        /// </summary>
        public bool IsAppAuthorized => !string.IsNullOrEmpty(RoamingData?.ClientId);

        #endregion

        #region helpers

        /// <summary>
        /// A phone counts only together with its country code, so a number stored without a code is
        /// treated as no phone at all.
        /// </summary>
        private bool IsPhone => !string.IsNullOrEmpty(App.Settings.UserPhone) && !string.IsNullOrEmpty(App.Settings.CountryCode);
        private bool IsEmail => !string.IsNullOrEmpty(App.Settings.UserEmail);
        private bool IsPassword => !string.IsNullOrEmpty(App.Settings.UserPassword);

        /// <summary>
        /// Example: stored email and password give true. An email without a password gives false,
        /// and since IsEmail still holds, the state is neither anonymous nor unauthorized either.
        /// </summary>
        public bool IsLoginRegistered => (IsPhone || IsEmail) && IsPassword;

        private bool IsFingerprintPhone => !string.IsNullOrEmpty(App.Settings.FingerprintPhone) && !string.IsNullOrEmpty(App.Settings.FingerprintCountryCode);
        private bool IsFingerprintEmail => !string.IsNullOrEmpty(App.Settings.FingerprintEmail);

        /// <summary>
        /// Any stored identity, active or in the fingerprint copy, rules out anonymous, so after a
        /// registered login and Logout the app does not become anonymous while the copy remains.
        /// </summary>
        public bool IsLoginAnonymous => !IsPhone && !IsEmail && !IsFingerprintPhone && !IsFingerprintEmail;

        private bool IsFingerprintPassword => !string.IsNullOrEmpty(App.Settings.FingerprintPassword);
        /// <summary>
        /// This is the state left by Logout: the active credentials are cleared, but the
        /// fingerprint copy written by CopyLoginToFingerprint survives.
        /// </summary>
        private bool IsLoginUnAuthorized => !IsPhone && !IsEmail && (IsFingerprintPhone || IsFingerprintEmail) && IsFingerprintPassword;

        /// <summary>
        /// The checks run in this order, so stored active credentials always win over the
        /// fingerprint copy. Example: an email set with an empty password fails all three checks
        /// and yields Error, on which TryLogin does nothing.
        /// </summary>
        public LoginType CurrentLoginType
        {
            get
            {
                if (IsLoginRegistered)
                    return LoginType.Registered;
                else if (IsLoginAnonymous)
                    return LoginType.Anon;
                else if (IsLoginUnAuthorized)
                    return LoginType.UnAuthorized;
                return LoginType.Error;
            }
        }

        /// <summary>
        /// Chooses the login method for TryLogin and ChangePassword: "phone" and "both" use the
        /// phone, and "email" uses the email. Null or any other value makes those registered logins
        /// stop with a fail event.
        /// </summary>
        public string ClientLoginId { get; set; }
        public int PhoneState => 1;
        public int ClientAttrEmail { get; set; }
        public int ClientAttrFirst { get; set; }
        public int ClientAttrLast { get; set; }

        #endregion

        /// <summary>
        /// Logs in again from the stored settings without user input. UnAuthorized and Error return
        /// before anything is saved, so the state left by Logout needs DoLogin or another explicit
        /// login.
        /// </summary>
        public async Task TryLogin()
        {
            switch (CurrentLoginType)
            {
                case LoginType.Anon:
                    App.Log.LogEvent(nameof(LogEvent.Login), new Dictionary<string, string> { { "state", "try" } });
                    RoamingData = await App.RoamingService.LoginAnonymous();
                    break;

                case LoginType.Registered:
                    App.Log.LogEvent(nameof(LogEvent.Login), new Dictionary<string, string> { { "state", "try" } });

                    // With "both" only the phone is tried. A "both" account with only an email
                    // stored reaches the else branch and fails, since the email branch needs
                    // exactly "email".
                    if ((ClientLoginId == "phone" || ClientLoginId == "both") && IsPhone && IsPassword)
                        RoamingData = await App.RoamingService.LoginByPhone(App.Settings.CountryCode, App.Settings.UserPhone, App.Settings.UserPassword);
                    else if (ClientLoginId == "email" && IsEmail && IsPassword)
                        RoamingData = await App.RoamingService.LoginByEmail(App.Settings.UserEmail, App.Settings.UserPassword);
                    else
                    {
                        App.Log.LogEvent(nameof(LogEvent.Login), new Dictionary<string, string> { { "state", "fail" } });
                        return;
                    }
                    break;

                case LoginType.UnAuthorized:
                case LoginType.Error:
                    return;
            }

            // CurrentLoginType is read again after the login call. Only the registered branch is
            // validated; the anonymous response goes to SaveLogin unchecked.
            if (CurrentLoginType == LoginType.Registered)
            {
                // A response missing required fields ends the session and shows the validation
                // text. It must run before SaveLogin, which writes the service URL and barcode
                // format from this same response.
                var antiLoginCheck = RoamingDataValidate(App.Auth.RoamingData);
                if (!string.IsNullOrEmpty(antiLoginCheck))
                {
                    await Logout();
                    App.Log.LogEvent(nameof(LogEvent.Login), new Dictionary<string, string> { { "state", "fail" } });
                    await App.MessageBox.DisplayAlertAsync(null, antiLoginCheck,
                       Resources.LocalizationString.Common_Ok);
                    return;
                }

                // SaveLogin receives the values already in settings, so the stored credentials
                // stay as they are and only the state taken from the response is renewed.
                await SaveLogin(App.Settings.CountryCode, App.Settings.UserPhone, App.Settings.UserEmail, App.Settings.UserPassword);
                await CopyLoginToFingerprint();
            }
            else
            {
                // The anonymous path stores null credentials, so CopyLoginToFingerprint also clears the
                // fingerprint copy.
                await SaveLogin(null, null, null, null);
                await CopyLoginToFingerprint();
            }
        }
        /// <summary>
        /// Logs in with credentials entered by the user rather than stored ones. Phone is preferred
        /// when phone, code and password are all given; email is then not used for the login but is
        /// still saved by SaveLogin.
        /// </summary>
        public async Task DoLogin(string code, string phone, string email, string password)
        {
            App.Log.LogEvent(nameof(LogEvent.Login), new Dictionary<string, string> { { "state", "try" } });

            bool isPhone = !string.IsNullOrEmpty(phone) && !string.IsNullOrEmpty(code);
            bool isEmail = !string.IsNullOrEmpty(email);
            bool isPassword = !string.IsNullOrEmpty(password);

            if (isPhone && isPassword)
                RoamingData = await App.RoamingService.LoginByPhone(code, phone, password);
            else if (isEmail && isPassword)
                RoamingData = await App.RoamingService.LoginByEmail(email, password);
            else
            {
                App.Log.LogEvent(nameof(LogEvent.Login), new Dictionary<string, string> { { "state", "fail" } });
                return;
            }

            // Unlike the other methods, a failed check here shows no alert; it only logs out and
            // records the failure.
            var antiLoginCheck = RoamingDataValidate(App.Auth.RoamingData);
            if (!string.IsNullOrEmpty(antiLoginCheck))
            {
                await Logout();
                App.Log.LogEvent(nameof(LogEvent.Login), new Dictionary<string, string> { { "state", "fail" } });
                return;
            }

            await SaveLogin(code, phone, email, password);

            // Switching to a different account than the one in the fingerprint copy drops the
            // cached barcode and fetches a new one. This must happen before CopyLoginToFingerprint
            // overwrites the fingerprint fields. A first login with no fingerprint data keeps the
            // barcode.
            if (IsFingerprintPhone && isPhone && isPassword)
            {
                if (code != App.Settings.FingerprintCountryCode || phone != App.Settings.FingerprintPhone)
                {
                    App.BarcodeService.ClearBarcode();
                    await App.BarcodeService.RefreshBarcodeAsync();
                }
            }
            else if ((IsFingerprintEmail || IsFingerprintPhone) && isEmail && isPassword && email != App.Settings.FingerprintEmail)
            {
                App.BarcodeService.ClearBarcode();
                await App.BarcodeService.RefreshBarcodeAsync();
            }

            await CopyLoginToFingerprint();
        }

        /// <summary>
        /// Any exception, including one from the server logout call, is swallowed. Fields after the
        /// failing step then keep their old values, so a failed server logout leaves the local
        /// credentials in place. Without a session there is none to end on the server: the call
        /// would log in first (ClientApiService.GetService), and a refused login logs out again.
        /// </summary>
        public async Task Logout()
        {
            try
            {
                if (IsAppAuthorized)
                    await App.ClientService.LogOut();
                // Resetting RoamingData makes IsAppAuthorized false, so a repeated Logout skips
                // the server call.
                RoamingData = new CheckLoginAppResponse();
                // ApiClient becomes null here. SaveLogin dereferences it, so it must be
                // recreated before the next successful login.
                App.ApiClient = null;
                // Only the active credentials are cleared. With a fingerprint identity and
                // password left, the login type becomes UnAuthorized; with no fingerprint identity
                // it becomes Anon.
                App.Settings.CountryCode = null;
                App.Settings.UserPhone = null;
                App.Settings.UserEmail = null;
                App.Settings.UserPassword = null;
                App.MapUrl = null;                
                await App.Nav.InitMainMenu(true);
            }
            catch
            { }
        }

        /// <summary>
        /// Finishes phone registration with the SMS code. The password is not sent to the server
        /// here, only stored locally by SaveLogin.
        /// </summary>
        public async Task FinregClientAppPhone(string code, string phone, string password, string smsCode)
        {
            RoamingData = await App.RoamingService.FinregClientAppPhone(code, phone, smsCode);
            var antiLoginCheck = RoamingDataValidate(App.Auth.RoamingData);
            if (!string.IsNullOrEmpty(antiLoginCheck))
            {
                await Logout();
                App.Log.LogEvent(nameof(LogEvent.Login), new Dictionary<string, string> { { "state", "fail" } });
                await App.MessageBox.DisplayAlertAsync(null, antiLoginCheck,
                   Resources.LocalizationString.Common_Ok);
                return;
            }
            // Email is saved as null, so later registered logins through TryLogin need
            // ClientLoginId "phone" or "both".
            await SaveLogin(code, phone, null, password);
            await CopyLoginToFingerprint();
        }

        /// <summary>
        /// Email counterpart of FinregClientAppPhone: the email and SMS code go to the roaming
        /// service, and only email and password are saved, with the phone fields null.
        /// </summary>
        public async Task FinregClientAppEmail(string email, string password, string smsCode)
        {
            RoamingData = await App.RoamingService.FinregClientAppEmail(email, smsCode);
            var antiLoginCheck = RoamingDataValidate(App.Auth.RoamingData);
            if (!string.IsNullOrEmpty(antiLoginCheck))
            {
                await Logout();
                App.Log.LogEvent(nameof(LogEvent.Login), new Dictionary<string, string> { { "state", "fail" } });
                await App.MessageBox.DisplayAlertAsync(null, antiLoginCheck,
                   Resources.LocalizationString.Common_Ok);
                return;
            }
            await SaveLogin(null, null, email, password);
            await CopyLoginToFingerprint();
        }

        /// <summary>
        /// SetPassword receives only the SMS code and runs before the phone login with the given
        /// password. An exception from either call reaches the caller, since nothing here catches
        /// it.
        /// </summary>
        public async Task FinishPasswordRecovery(string code, string phone, string password, string smsCode)
        {
            await App.RoamingService.SetPassword(smsCode);
            RoamingData = await App.RoamingService.LoginByPhone(code, phone, password);
            var antiLoginCheck = RoamingDataValidate(App.Auth.RoamingData);
            if (!string.IsNullOrEmpty(antiLoginCheck))
            {
                await Logout();
                App.Log.LogEvent(nameof(LogEvent.Login), new Dictionary<string, string> { { "state", "fail" } });
                await App.MessageBox.DisplayAlertAsync(null, antiLoginCheck,
                   Resources.LocalizationString.Common_Ok);
                return;
            }
            // Email is saved as null, so a previously stored email is dropped.
            await SaveLogin(code, phone, null, password);
            await CopyLoginToFingerprint();
        }

        /// <summary>
        /// Both passwords must be non-empty, or ArgumentException is thrown before any server call.
        /// After the server change, the session is renewed by logging in again with the stored
        /// phone or email and the new password.
        /// </summary>
        public async Task ChangePassword(string oldPassword, string newPassword)
        {
            if (string.IsNullOrEmpty(oldPassword))
            {
                throw new ArgumentException($"{nameof(oldPassword)} can not be empty");
            }
            if (string.IsNullOrEmpty(newPassword))
            {
                throw new ArgumentException($"{nameof(newPassword)} can not be empty");
            }

            await App.ClientService.Changepassword(oldPassword, newPassword);

            App.Log.LogEvent(nameof(LogEvent.Login), new Dictionary<string, string> { { "state", "try" } });
            // The stored password is not required here, since newPassword is used for the login.
            if ((ClientLoginId == "phone" || ClientLoginId == "both") && IsPhone)
                RoamingData = await App.RoamingService.LoginByPhone(App.Settings.CountryCode, App.Settings.UserPhone, newPassword);
            else if (ClientLoginId == "email" && IsEmail)
                RoamingData = await App.RoamingService.LoginByEmail(App.Settings.UserEmail, newPassword);
            else
            {
                App.Log.LogEvent(nameof(LogEvent.Login), new Dictionary<string, string> { { "state", "fail" } });
                return;
            }

            var antiLoginCheckMsg = RoamingDataValidate(App.Auth.RoamingData);
            if (!string.IsNullOrEmpty(antiLoginCheckMsg))
            {
                await Logout();
                App.Log.LogEvent(nameof(LogEvent.Login), new Dictionary<string, string> { { "state", "fail" } });
                await App.MessageBox.DisplayAlertAsync(null, antiLoginCheckMsg,
                   Resources.LocalizationString.Common_Ok);
                return;
            }
            // Only the password changes; the stored phone, code and email are written back
            // unchanged.
            await SaveLogin(App.Settings.CountryCode, App.Settings.UserPhone, App.Settings.UserEmail, newPassword);
            await CopyLoginToFingerprint();
        }

        #region Helpers

        /// <summary>
        /// Returns null when the response is usable, otherwise a message that is also logged.
        /// Example: an empty Country and Theme give "RoamingData fields missing: Country,Theme",
        /// with the trailing comma removed by TrimEnd.
        /// </summary>
        private string RoamingDataValidate(CheckLoginAppResponse data)
        {
            if (data == null)
            {
                string message = "RoamingData is null";
                App.Log.LogError(message);
                return message;
            }
            var validationMessage = new StringBuilder();
            if (string.IsNullOrEmpty(App.Auth.RoamingData?.ClientServiceUrl))
            {
                validationMessage.Append($"{nameof(RoamingData.ClientServiceUrl)},");
            }
            if (string.IsNullOrEmpty(App.Auth.RoamingData?.BarcodeFormat))
            {
                validationMessage.Append($"{nameof(RoamingData.BarcodeFormat)},");
            }
            if (string.IsNullOrEmpty(data.Country))
            {
                validationMessage.Append($"{nameof(data.Country)},");
            }
            if (string.IsNullOrEmpty(data.Currency))
            {
                validationMessage.Append($"{nameof(data.Currency)},");
            }
            if (string.IsNullOrEmpty(data.Theme))
            {
                validationMessage.Append($"{nameof(data.Theme)},");
            }
            if (validationMessage.Length > 0)
            {
                var message = "RoamingData fields missing: " + validationMessage.ToString().TrimEnd(',');
                App.Log.LogError(message);
                return message;
            }
            return null;
        }

        /// <summary>
        /// Logs the success event and stores the credentials. It then applies the response in
        /// order: API URL, barcode format and theme, then client settings, MapUrl and device id.
        /// </summary>
        private async Task SaveLogin(string code, string phone, string email, string password)
        {
            App.Log.LogEvent(nameof(LogEvent.Login), new Dictionary<string, string> { { "state", "success" } });
            // CurrentLoginType here reflects the settings as they were before this call writes the
            // new credentials. IsRegister is only set to true here, never reset.
            if (CurrentLoginType == LoginType.Registered)
            {
                App.Settings.IsRegister = true;
            }
            App.Settings.CountryCode = code;
            App.Settings.UserPhone = phone;
            App.Settings.UserEmail = email;
            App.Settings.UserPassword = password;
            App.ApiClient.ClientApiUrl = App.Auth.RoamingData?.ClientServiceUrl;
            // Enum.TryParse fails on a null or unknown name, which keeps the previous
            // BarcodeFormat.
            if (Enum.TryParse(App.Auth.RoamingData?.BarcodeFormat, out ZXing.BarcodeFormat enumBarcode))
            {
                App.Settings.BarcodeFormat = enumBarcode;
            }
            // The response theme applies only while no theme is chosen (the default value), so an
            // existing choice is kept.
            if (App.Settings.CurrentTheme == default(Theme))
            {
                if (Enum.TryParse(App.Auth.RoamingData?.Theme, out Theme value))
                {
                    App.SetCurrentTheme(value);
                }
            }
            await App.ClientService?.ListSettings();
            // MapUrl is reloaded on every saved login; Logout sets it to null.
            App.MapUrl = await App.ClientService?.GetSettingsParam("MapUrl");
            await SetDeviceId();
        }

        /// <summary>
        /// Overwrites every fingerprint field with the active value, nulls included. The anonymous
        /// branch and a phone-only registration therefore clear the stored fingerprint email.
        /// </summary>
        private async Task CopyLoginToFingerprint()
        {
            App.Settings.FingerprintCountryCode = App.Settings.CountryCode;
            App.Settings.FingerprintPhone = App.Settings.UserPhone;
            App.Settings.FingerprintEmail = App.Settings.UserEmail;
            App.Settings.FingerprintPassword = App.Settings.UserPassword;
            await App.Nav.InitMainMenu(true);
        }

        /// <summary>
        /// Sends the device id only when a push handle is stored. A failure is logged and
        /// swallowed, so the login still completes.
        /// </summary>
        private async Task SetDeviceId()
        {
            if (!string.IsNullOrEmpty(App.Settings.Handle))
                try
                {
                    await App.ClientService.SetDeviceIdExt();
                }
                catch (Exception ex)
                {
                    App.Log.LogError($"Не удалось отправить push device id: {ex}");
                }
        }
        #endregion
    }
}
