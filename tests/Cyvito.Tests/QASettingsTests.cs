/*
 * Reaches the hidden QA page by running LogoTapped on the About page ten times, then tests what
 * that page controls. One test reads the HTTP log of the last request and changes the region,
 * which must log the user out. The other steps through environment names: a separator is ignored,
 * a real environment drops the stored password, and Custom takes the test server's URL. Both tests
 * rely on the same opening path from the wallet home through Help and About.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xunit;

namespace Cyvito.Tests
{
    // The hidden QA page (ten taps on AboutPage's logo): environment, region, logs.
    [Collection("app")]
    public class QASettingsTests
    {
        static async Task OpenQaPage(AppSession s)
        {
            await s.WaitFor("PayAsYouGoPage");
            await s.Menu("HelpCommand");
            await s.WaitFor("HelpPage");
            await s.Run("AboutCommand");
            await s.WaitFor("AboutPage");
            // Nine taps must neither open the page nor show the "BINGO!" dialog; only the tenth
            // does.
            for (var i = 0; i < 9; i++)
                await s.Run("LogoTapped");
            Assert.DoesNotContain(AppSession.Dialogs, d => d.Contains("BINGO!"));
            await s.Run("LogoTapped");
            await s.WaitFor("QASettingsPage");
        }

        [Fact]
        public async Task TenTapsOpenTheQaPageItsLogsShowTheLastRequestAndARegionChangeLogsOut()
        {
            using var s = new AppSession();
            var account = s.SignIn();
            await s.Launch("PayAsYouGoPage");
            await OpenQaPage(s);
            // The signed-in account starts in region 1.
            Assert.Equal(1, ((dynamic)s.Vm).SelectedRegion.RgnId);

            // The region list was the last exchange.
            await s.Run("LogsCommand");
            await s.WaitFor("LogsPage");
            await s.Run("LogsHttpCommand");
            await s.Until(() => ((dynamic)s.Vm).ItemsHttp.Count > 0);
            // Enumerable.Last is called as a static method because extension methods cannot be
            // bound on a dynamic receiver.
            var last = await s.App.RunAsync(() => Enumerable.Last(((dynamic)s.Vm).ItemsHttp));
            Assert.Equal(200, (int)last.StatusCode);
            Assert.Contains("GET /api/Roaming/ListRegion?lang=", (string)last.RequestText);
            // The request text records the host as the local test server's address.
            Assert.Contains("Host: http://127.0.0.1", (string)last.RequestText);

            await s.Run("GoBackCommand");
            await s.WaitFor("QASettingsPage");
            // Picking the second region moves the app to MainPage and the server's account to
            // region 2; the stored password becomes an empty string, not null.
            await s.App.RunAsync(() => ((dynamic)s.Vm).SelectedRegion = ((dynamic)s.Vm).Regions[1]);
            await s.WaitFor("MainPage");
            Assert.Equal(2, account.RegionId);
            Assert.Equal("", ShellTests.Secret("UserPassword"));
        }

        [Fact]
        public async Task ASeparatorIsNoEnvironmentAndCustomWithTheServersUrlIsReachedByTheNextCall()
        {
            using var s = new AppSession();
            s.SignIn();
            await s.Launch("PayAsYouGoPage");
            await OpenQaPage(s);
            // Entries are found by name, so the test does not depend on list order; IndexOf gives
            // -1 for a missing name.
            var names = await s.Get<List<string>>("EnvNames");

            // A "-" entry changes nothing: the login and the environment stay.
            await s.Set("SelectedEnvIndex", names.IndexOf("-"));
            Assert.Equal(("Custom", "Secret12"), (Preferences.Get("Env", null), ShellTests.Secret("UserPassword")));

            // Another environment drops the login; Custom then starts from its URLs, and the
            // server's URL is entered.
            await s.Set("SelectedEnvIndex", names.IndexOf("DEMO_B"));
            // Unlike the region change, this removes the password entirely, so it reads as null.
            Assert.Equal(("DEMO_B", null), (Preferences.Get("Env", null), ShellTests.Secret("UserPassword")));
            await s.Set("SelectedEnvIndex", names.IndexOf("Custom"));
            Assert.Equal("Custom", Preferences.Get("Env", null));
            // Points the Custom environment's API at the test server; the test then waits for the
            // help page's offer link as the sign that the next call went to this URL.
            await s.Set("RoamingApi", s.Server.Url);
            await s.Menu("HelpCommand");
            await s.WaitFor("HelpPage");
            await s.Until(() => ((dynamic)s.Vm).PublicOfferLinkIsVisible);
        }
    }
}
