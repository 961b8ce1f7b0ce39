/*
 * Tests the settings page and its popups. OpenSettings signs in and opens the page from the menu;
 * each test then runs one setting's command, waits for its popup and checks both the app's stored
 * preferences and the server state. Several tests relaunch to prove the change survives a restart.
 * Values are set through reflection and Pick. The fingerprint test changes static sensor settings
 * and always restores them in a finally block, so later tests in the collection start with no
 * sensor.
 */
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Cyvito.Server;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static Cyvito.Tests.ProfileTests;

namespace Cyvito.Tests
{
    // Settings (language, theme, password, push preferences, close account, fingerprint).
    [Collection("app")]
    public class SettingsTests
    {
        /// <summary>
        /// Returns the signed-in account so tests can check the server's copy of it.
        /// </summary>
        static async Task<Account> OpenSettings(AppSession s)
        {
            var account = s.SignIn();
            await s.Launch("PayAsYouGoPage");
            await s.Menu("SettingsCommand");
            await s.WaitFor("SettingsPage");
            return account;
        }

        // Picks the item of the popup's list whose property has this value.
        static Task Pick(AppSession s, string list, string selected, string key, string value) => s.App.RunAsync(() =>
            s.Vm.GetType().GetProperty(selected).SetValue(s.Vm, ((IEnumerable)Prop(s.Vm, list)).Cast<object>().First(x => $"{Prop(x, key)}" == value)));

        /// <summary>
        /// Reads CurRegion from the side menu's view model on the app thread; the menu names the
        /// region in the current language.
        /// </summary>
        static Task<object> MenuRegion(AppSession s) => s.App.RunAsync(() => Prop(((FlyoutPage)Application.Current.MainPage).Flyout.BindingContext, "CurRegion"));

        [Fact]
        public async Task AnotherLanguageGoesWithTheNextRequestsAndTheMenuNamesTheRegionInIt()
        {
            using var s = new AppSession();
            await OpenSettings(s);
            Assert.Equal("Baku", await MenuRegion(s));
            await s.Run("ChangeLanguage");
            await s.WaitFor("ChangeLanguagePopup");
            // Waits for both languages to load before picking ru-ru by its Code.
            await s.Until(() => ((IList)Prop(s.Vm, "Languages")).Count == 2);
            await Pick(s, "Languages", "SelectedLanguage", "Code", "ru-ru");
            await s.Run("SaveCommand");
            await s.WaitFor("PayAsYouGoPage");
            Assert.Equal("Баку", await MenuRegion(s));

            // The next start logs in in that language.
            await s.Launch("PayAsYouGoPage");
            // The stored culture is "ru-RU", even though the picked code was "ru-ru".
            Assert.Equal("ru-RU", Preferences.Get("CurrentCulture", null));
            Assert.Equal("Баку", await MenuRegion(s));
        }

        [Fact]
        public async Task AnotherThemeIsAppliedWithTheStatusBarAndKeptAfterARestart()
        {
            using var s = new AppSession();
            await OpenSettings(s);
            await s.Run("ChangeTheme");
            await s.WaitFor("ChangeThemePopup");
            await s.Until(() => ((IList)Prop(s.Vm, "Themes")).Count > 0);
            // Every picker entry must have a name.
            Assert.DoesNotContain(await s.App.RunAsync(() => s.Shown<Picker>(_ => true).Items.ToList()), string.IsNullOrEmpty);
            await s.Pick("Maroon");
            await s.Tap("Save");
            await s.WaitFor("PayAsYouGoPage");
            // The Maroon color, looked up by key in the app resources.
            var maroon = await s.App.RunAsync(() => (Color)Application.Current.Resources["ThemeMainColorMaroon"]);
            async Task Applied()
            {
                // The status bar color, formatted as a string, must equal the theme color's ToHex.
                await s.Until(() => $"{((Android.App.Activity)Xamarin.Essentials.Platform.CurrentActivity).Window.StatusBarColor}" == maroon.ToHex());
                Assert.Equal(maroon, await s.App.RunAsync(() => Application.Current.Resources["ThemeMainColor"]));
            }
            await Applied();

            await s.Launch("PayAsYouGoPage");
            await Applied();
        }

        [Fact]
        public async Task AChangedPasswordReplacesTheOldOne()
        {
            using var s = new AppSession();
            var account = await OpenSettings(s);
            await s.Run("ChangePassword");
            await s.WaitFor("ChangePasswordPopup");
            await s.Set("OldPassword", "Secret12");
            await s.Set("NewPassword", "NewSecret34");
            await s.Set("NewPasswordRepeat", "NewSecret34");
            AppSession.Answer("OK");
            await s.Run("UpdateAccountCommand");
            await s.WaitFor("SettingsPage");

            // The server now refuses the old password with an ApiError.
            Assert.Throws<ApiError>(() => s.State.LoginWithPassword(account.Phone, "Secret12"));
            // The app logs in again with the new one.
            await s.Launch("PayAsYouGoPage");
            // After the restart, secure storage holds the new password.
            Assert.Equal("NewSecret34", ShellTests.Secret("UserPassword"));
        }

        [Fact]
        public async Task APushPreferenceToggledIsSavedOnTheServer()
        {
            using var s = new AppSession();
            var account = await OpenSettings(s);
            await s.Run("ChangePush");
            await s.WaitFor("PushSettingsPopup");
            await s.Until(() => Prop(s.Vm, "Items") != null);
            // Rows by name: News (off), Purchases, Top-ups.
            await s.App.RunAsync(() => AppSession.Descendants(((BasePopup)s.Page).Content).OfType<CheckBox>().First().IsChecked = true);
            // Also waits for IsBusy to clear, so the save finishes before the session is disposed.
            await s.Until(() => s.State.Notices(account).Single(x => x.Name == "News").NtfPush == 1 && !(bool)Prop(s.Vm, "IsBusy"));
        }

        [Fact]
        public async Task ClosingTheAccountLeavesTheRequestOnTheServerAndLogsTheAppOut()
        {
            using var s = new AppSession();
            var account = await OpenSettings(s);
            await s.Run("CloseAccount");
            await s.WaitFor("CloseAccountPopup");
            await s.Until(() => Prop(s.Vm, "ConfirmationText") != null);
            AppSession.Answer("OK");
            await s.Run("CloseAccountCommand");
            await s.WaitFor("MainPage");
            // The server records exactly one removal request, for this account.
            Assert.Equal(account, s.State.RemoveRequests.Single().Account);

            // The next start doesn't log the closed account in again.
            await s.Launch("MainPage");
            // Closing logged the app out, so no password is kept and the relaunch shows no failed
            // login.
            Assert.Null(ShellTests.Secret("UserPassword"));
            Assert.DoesNotContain(AppSession.Dialogs, d => d.Contains("Wrong login"));
        }

        [Fact]
        public async Task TheFingerprintSwitchNeedsAnAvailableSensor()
        {
            using var s = new AppSession();
            await OpenSettings(s);
            await s.Until(() => (bool)Prop(s.Vm, "IsOnScreen"));
            // The sensor starts as NoSensor, the same values the finally block restores.
            Assert.False(await s.Get<bool>("IsFingerprintVisible"));
            try
            {
                (FingerprintSettings.Availability, FingerprintSettings.Recognised) = (FingerprintAvailability.Available, true);
                // Reopening Settings makes the page read the new availability.
                await s.Menu("SettingsCommand");
                await s.Until(() => (bool)Prop(s.Vm, "IsFingerprintVisible"));
                await s.Set("IsFingerprintChecked", true);
                await s.Until(() => Preferences.Get("IsFingerPrint", false));
            }
            finally
            {
                (FingerprintSettings.Availability, FingerprintSettings.Recognised) = (FingerprintAvailability.NoSensor, false);
            }
        }
    }
}
