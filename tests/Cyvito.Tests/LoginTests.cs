/*
 * Runs the app from a cold start against the local server to cover registration by phone or
 * e-mail, login with a country code, fingerprint login and password recovery. Register and
 * EnterCode share the form and code steps, and codes are taken from the messages the server
 * recorded. Each test ends by checking the server's accounts, the plain preferences and secure
 * storage. AppSession.Answer is called before each action that raises a prompt, and Dialogs holds
 * the texts shown.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Gms.Auth.Api.Phone;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Xamarin.Forms;
using Xunit;

namespace Cyvito.Tests
{
    // Register, log in and recover a password, from the start against the local server.
    [Collection("app")]
    public class LoginTests
    {
        // Fills the register form through its views (the offer accepted, the second region) and
        // sends it; the code popup opens.
        static async Task Register(AppSession s, string placeholder, string value)
        {
            await s.Menu("RegisterCommand", "RegisterPage");
            // Region names come from the view model's Regions, so typing waits until that list is
            // set.
            await s.Until(() => ((dynamic)s.Vm).Regions != null);
            await s.Type(placeholder, value);
            await s.Type("Password", "Secret12");
            await s.Type("Confirm password", "Secret12");
            // Picks the second region by its displayed name; the phone test later expects RegionId
            // 2 on the new account.
            await s.Pick((string)((dynamic)(await s.Get<System.Collections.IList>("Regions"))[1]).Name);
            // The first visible CheckBox is taken to be the offer, and it is checked on the app's
            // thread.
            await s.App.RunAsync(() => s.Shown<CheckBox>(_ => true).IsChecked = true);
            await s.Tap("Register");
            await s.WaitFor("FinishRegistrationPopup");
        }

        // The code the server's gateway sent, typed into the popup and confirmed.
        static async Task EnterCode(AppSession s, string to)
        {
            // Last takes the newest message to that address, so an earlier code is never used.
            await s.Set("SmsCode", s.State.Messages.Last(m => m.To == to).Code);
            await s.Run("FinishRegistration");
        }

        [Fact]
        public async Task RegisterByPhoneRefusesAWrongCodeAndEndsLoggedInAtHome()
        {
            using var s = new AppSession();
            await s.Launch("MainPage");
            // The number is typed without a country code; the account is then found under 994
            // followed by it.
            await Register(s, "Phone number", "551112233");

            await s.Set("SmsCode", "000000");
            await s.Run("FinishRegistration");
            await s.Until(() => AppSession.Dialogs.Any(d => d.Contains("Wrong code")));
            // A wrong code must not create the account, and the popup stays up for another try.
            Assert.Null(s.State.Find("994551112233"));
            Assert.Equal("FinishRegistrationPopup", s.Page.GetType().Name);

            // The right code comes the Android way: the SMS reaches the phone and the user lets the
            // app read it.
            var sms = s.State.Messages.Last(m => m.To == "994551112233");
            // Receive hands the whole SMS text to the retriever; the view model must extract the
            // code by itself.
            SmsRetriever.Receive(sms.Text);
            await s.Until(() => ((dynamic)s.Vm).SmsCode == sms.Code);
            await s.Run("FinishRegistration");
            await s.WaitFor("PayAsYouGoPage");
            Assert.Equal(2, s.State.Find("994551112233").RegionId);
            // Only the local part of the number is stored as UserPhone.
            Assert.Equal("551112233", ShellTests.Pref("UserPhone"));
        }

        [Fact]
        public async Task RegisterByEmailWhenTheServerSaysSoAndTheNextStartLogsInByEmail()
        {
            using var s = new AppSession();
            // This roaming setting switches the register form to an E-mail field, which is why
            // that placeholder is passed to Register.
            s.State.RoamingSettings["CLIENT_LOGIN_ID"] = "email";
            await s.Launch("MainPage");
            await Register(s, "E-mail", "new@cyvito.example");
            await EnterCode(s, "new@cyvito.example");
            await s.WaitFor("PayAsYouGoPage");
            Assert.NotNull(s.State.Find("new@cyvito.example"));

            var sessions = s.State.Sessions.Count;
            // A relaunch logs in again with the stored credentials, and the server counts this as
            // a new session.
            await s.Launch("PayAsYouGoPage");
            Assert.True(s.State.Sessions.Count > sessions);
        }

        [Fact]
        public async Task LoginWithPhoneAndCountryCodeAndAfterAPasswordChangeTheOldOneIsRefusedOnce()
        {
            using var s = new AppSession();
            var account = s.State.AddAccount("0447700900123", null, "Secret12", 1);
            await s.Launch("MainPage");

            async Task Login(string password)
            {
                await s.Menu("LoginCommand", "LoginPage");
                await s.Until(() => ((dynamic)s.Vm).Countries != null);
                await s.Pick("United Kingdom (+44)");
                await s.Type("Phone number", "7700900123");
                await s.Type("Password", password);
                await s.Tap("Log in");
            }

            await Login("Secret12");
            await s.WaitFor("PayAsYouGoPage");
            // The picked country is remembered as its dialling code.
            Assert.Equal("44", ShellTests.Pref("CountryCode"));
            // The password is kept in secure storage, not in the plain preferences.
            Assert.Equal(("Secret12", null), (ShellTests.Secret("UserPassword"), ShellTests.Pref("UserPassword")));
            // Confirms the quit prompt that follows.
            AppSession.Answer("Yes");
            await s.Menu("QuitCommand", "MainPage");

            // Changed elsewhere: the app's earlier login with the old password must not stand in.
            account.SetPassword("Changed12");
            // Dismisses the login error expected next.
            AppSession.Answer("OK");
            await Login("Secret12");
            await s.WaitFor("MainPage");
            // The delay gives time for any second login attempt to show its dialog, which Single
            // would then catch.
            await Task.Delay(2000);
            Assert.Single(AppSession.Dialogs, d => d.Contains("Wrong login or password"));
            // The refused password is wiped from secure storage.
            Assert.Null(ShellTests.Secret("UserPassword"));

            var dialogs = AppSession.Dialogs.Count;
            await s.Launch("MainPage");
            await Task.Delay(2000);
            // With nothing stored, a fresh start tries no login and raises no dialog.
            Assert.Equal(dialogs, AppSession.Dialogs.Count);
            Assert.Equal("MainPage", s.Page.GetType().Name);
        }

        [Fact]
        public async Task AfterLogOutTheFingerprintOnceEnabledLogsIn()
        {
            using var s = new AppSession();
            s.SignIn();
            // IsFirstLogin makes the next home page offer the fingerprint.
            s.Prefs(new { IsFirstLogin = true });
            FingerprintSettings.Availability = FingerprintAvailability.Available;
            FingerprintSettings.Recognised = true;
            try
            {
                // The first home after a login offers the fingerprint.
                AppSession.Answer("Yes");
                await s.Launch("PayAsYouGoPage");
                // The one dialog is the fingerprint offer answered Yes; the next Yes confirms
                // quitting.
                await s.Until(() => AppSession.Dialogs.Count == 1);
                AppSession.Answer("Yes");
                await s.Menu("QuitCommand", "MainPage");

                await s.Menu("LoginCommand", "LoginPage");
                // No form is filled: the recognised fingerprint alone takes LoginPage through to
                // home.
                await s.WaitFor("PayAsYouGoPage");
                Assert.Equal("501234567", ShellTests.Pref("UserPhone"));
            }
            finally
            {
                // The fingerprint settings are static, so they are put back even on failure for
                // the other tests in the collection.
                FingerprintSettings.Availability = FingerprintAvailability.NoSensor;
                FingerprintSettings.Recognised = false;
            }
        }

        [Fact]
        public async Task RecoveryWithTheSentCodeSetsTheNewPasswordAndLogsIn()
        {
            using var s = new AppSession();
            var account = s.State.AddAccount("994501234567", null, "Secret12", 1);
            await s.Launch("MainPage");
            await s.Menu("LoginCommand", "LoginPage");
            await s.Run("ForgetPasswordCommand");
            await s.WaitFor("PasswordRecoveryPage");
            await s.Until(() => ((dynamic)s.Vm).SelectedCountry != null);
            await s.Type("Phone number", "501234567");
            await s.Type("New password", "Changed12");
            await s.Type("Confirm the new password", "Changed12");
            await s.Tap("Change password");
            await s.WaitFor("FinishRegistrationPopup");
            // Until the code is entered, the old password still holds.
            Assert.True(account.CheckPassword("Secret12"));

            await EnterCode(s, "994501234567");
            await s.WaitFor("PayAsYouGoPage");
            Assert.True(account.CheckPassword("Changed12"));
            Assert.False(account.CheckPassword("Secret12"));
            // After recovery, the new password replaces the stored one.
            Assert.Equal("Changed12", ShellTests.Secret("UserPassword"));
        }
    }
}
