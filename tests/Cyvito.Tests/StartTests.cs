/*
 * Checks the start path: with IsFirstRun set, the app goes from StartPage to the tutorial and the
 * server gains an anonymous account; the next launch goes from StartPage to MainPage.
 */
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Cyvito.Tests
{
    [Collection("app")]
    public class StartTests
    {
        [Fact]
        public async Task FirstRunShowsTheTutorialAndTheNextStartGoesHome()
        {
            using var s = new AppSession();
            s.Prefs(new { IsFirstRun = true });

            await s.Launch("TutorialNewPage");
            Assert.Equal(new[] { "StartPage", "TutorialNewPage" }, s.App.Pages);
            Assert.Contains(s.State.Accounts, a => a.IsAnonymous);

            await s.Launch("MainPage");
            Assert.Equal(new[] { "StartPage", "MainPage" }, s.App.Pages);
        }
    }
}
