/*
 * Exercises the flyout menu and session handling. MenuItems and MenuVm read the flyout on the app
 * thread, while Pref and Secret read stored values the way the app does and are shared with other
 * test classes. The tests cover which menu items appear for each login state, quitting, a silent
 * re-login after the server expires the tokens, and the cases where re-login is impossible or
 * refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xunit;

namespace Cyvito.Tests
{
    // The side menu, home by login state, log out and the silent re-login.
    [Collection("app")]
    public class ShellTests
    {
        /// <summary>
        /// Casts the main page to FlyoutPage, which throws if the app shows another kind of page.
        /// </summary>
        static object MenuVm() => ((FlyoutPage)Application.Current.MainPage).Flyout.BindingContext;

        // A stored preference, read as the app reads it.
        internal static string Pref(string key) => Xamarin.Essentials.Preferences.Get(key, (string)null);

        // A value the app keeps in secure storage, the password for one.
        internal static string Secret(string key) => Xamarin.Essentials.SecureStorage.GetAsync(key).Result;

        // The titles of the menu items shown.
        static List<string> MenuItems(AppSession s) => s.App.RunAsync(() => AppSession.Descendants(((FlyoutPage)Application.Current.MainPage).Flyout)
            .Where(e => e.GetType().Name == "MainMenuItem" && AppSession.IsShown(e)).Select(i => (string)((dynamic)i).TitleText).ToList()).Result;

        [Fact]
        public async Task MenuItemsFollowTheLoginStateAndQuitEndsTheSession()
        {
            using var s = new AppSession();
            await s.Launch("MainPage");
            var anonymous = new[] { "Settings", "Log in", "Register", "Help" };
            Assert.Equal(anonymous, MenuItems(s));

            var account = s.SignIn();
            await s.Launch("PayAsYouGoPage");
            Assert.Equal(new[] { "Tickets", "Top up wallet", "My cards", "Profile", "History", "Settings", "Help", "Log out", "Parking" }, MenuItems(s));
            // The region name and phone number, joined by a space.
            Assert.Equal("Baku +994501234567", await s.App.RunAsync(() => ((dynamic)MenuVm()).CurRegion + " " + ((dynamic)MenuVm()).PhoneNumber));
            // Each menu command must open the page paired with it.
            foreach (var (command, page) in new[] { ("TicketsCommand", "NORRAROTicketsPage"), ("PaymentCommand", "PaymentPage"), ("IdentifiersCommand", "IdentifiersPage"),
                ("ProfileCommand", "UserProfilePage"), ("HistoryCommand", "HistoryPage"), ("SettingsCommand", "SettingsPage"), ("HelpCommand", "HelpPage"), ("ParkingCommand", "ParkingPage") })
                await s.Menu(command, page);

            // The page template's home button.
            await s.Run("ShowBarcodeCommand");
            await s.WaitFor("PayAsYouGoPage");

            // Answers the quit confirmation.
            AppSession.Answer("Yes");
            await s.Menu("QuitCommand", "MainPage");
            // No session of this account may still be unexpired on the server.
            Assert.DoesNotContain(s.State.Sessions.Values, x => x.Account == account && x.Expires > DateTime.UtcNow);
            Assert.Null(Pref("UserPhone"));
            Assert.Null(Secret("UserPassword"));
            Assert.Equal(anonymous, MenuItems(s));
        }

        [Fact]
        public async Task AnExpiredTokenIsRenewedSilently()
        {
            using var s = new AppSession();
            var account = s.SignIn();
            account.Balance = 12.5m;
            await s.Launch("PayAsYouGoPage");

            // A cached call (the balance, reached through the bottom bar) and a direct one (personal data).
            s.State.ExpireTokens(account);
            // Changed after the first load, so showing 20.00 proves a fresh call after the
            // renewal, not a cached value.
            account.Balance = 20;
            await s.Menu("SettingsCommand", "SettingsPage");
            await s.Run("WalletCommand");
            await s.WaitFor("PayAsYouGoPage");
            await s.Until(() => ((string)((dynamic)s.Vm).BalanceStr ?? "").Contains("20.00"));

            s.State.ExpireTokens(account);
            await s.Menu("ProfileCommand", "UserProfilePage");
            await s.Run("PersonalDataCommand");
            await s.WaitFor("PersonalDataPage");
            // The server returns the phone without the plus sign.
            await s.Until(() => ((dynamic)s.Vm).PersData?.Phone == "994501234567");
            // The renewals happened without any dialog.
            Assert.Empty(AppSession.Dialogs);
            await s.Run("GoBackCommand");
            await s.WaitFor("UserProfilePage");
        }

        [Fact]
        public async Task ASecondRefusalOpensLoginPage()
        {
            // In "both" mode the re-login is by phone; a client who logged in by e-mail has none.
            using var s = new AppSession();
            s.State.RoamingSettings["CLIENT_LOGIN_ID"] = "both";
            // An account with no phone: null first argument, then e-mail, password and region 1.
            var account = s.State.AddAccount(null, "me@cyvito.example", "Secret12", 1);
            await s.Launch("MainPage");
            await s.Menu("LoginCommand", "LoginPage");
            await s.Set("Email", "me@cyvito.example");
            await s.Set("Password", "Secret12");
            await s.Run("LoginCommand");
            await s.WaitFor("PayAsYouGoPage");

            s.State.ExpireTokens(account);
            await s.Menu("ProfileCommand", "UserProfilePage");
            await s.Run("PersonalDataCommand");
            // With no phone to log in again with, the app falls back to the login page.
            await s.WaitFor("LoginPage");
        }

        [Fact]
        public async Task AStoredPasswordTheServerRefusesLogsOutOnce()
        {
            using var s = new AppSession();
            // The server's password now differs from the one the app stored.
            s.SignIn().SetPassword("Changed12");
            await s.Launch("MainPage");
            Assert.Contains(AppSession.Dialogs, d => d.Contains("Wrong login or password"));
            // The refusal leaves exactly one "RoamingData is null" dialog.
            Assert.Single(AppSession.Dialogs, d => d.Contains("RoamingData is null"));
            Assert.Null(Secret("UserPassword"));
        }
    }
}
