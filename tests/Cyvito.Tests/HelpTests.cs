/*
 * Drives the signed-in app from the Help page through the help, about, tariff, support-request and
 * map screens, checking what each opens or sends against the local server's state. OpenHelp brings
 * every test to HelpPage. Open runs link commands and reads back the URLs the launcher recorded.
 * The photo test writes a real PNG with SkiaSharp and decodes the bitmap the server received.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;
using Launcher = Xamarin.Essentials.Launcher;

namespace Cyvito.Tests
{
    // Help, about and legal links, tariffs, a support request with a photo, the map.
    [Collection("app")]
    public class HelpTests
    {
        static async Task<AppSession> OpenHelp()
        {
            var s = new AppSession();
            s.SignIn();
            await s.Launch("PayAsYouGoPage");
            await s.Menu("HelpCommand");
            await s.WaitFor("HelpPage");
            return s;
        }

        // Runs the link commands in turn (once each is there) and returns the URLs they opened.
        static async Task<string[]> Open(AppSession s, params string[] commands)
        {
            int before;
            // The count is taken before any command runs, so Skip(before) returns only the URLs
            // these commands opened, in order. The list is read only under a lock on itself.
            lock (Launcher.Opened) before = Launcher.Opened.Count;
            foreach (var command in commands)
            {
                // Run is held back until the named command property is non-null on the view model.
                await s.Until(() => s.Vm.GetType().GetProperty(command).GetValue(s.Vm) != null);
                await s.Run(command);
            }
            lock (Launcher.Opened) return Launcher.Opened.Skip(before).ToArray();
        }

        [Fact]
        public async Task HelpAndAboutOpenTheServersLinksAndTheTutorial()
        {
            using var s = await OpenHelp();
            var links = s.State.Links;
            // The expected URLs are listed in the same order as the commands passed to Open.
            Assert.Equal(new[] { links["publicofferurl"], links["privacypolicyurl"], links["mobilepublicofferurl"] },
                await Open(s, "PublicOfferLinkCommand", "PolicyLinkTextCommand", "MobilePublicOfferLinkCommand"));

            await s.Run("AboutCommand");
            await s.WaitFor("AboutPage");
            Assert.Equal(new[] { links["publicofferurl"], links["privacypolicyurl"], links["mobilepublicofferurl"], links["whatsnewurl"] },
                await Open(s, "PublicOfferPageCommand", "PolicyPageCommand", "MobilePublicOfferPageCommand", "WhatsNewPageCommand"));

            await s.Menu("HelpCommand");
            await s.WaitFor("HelpPage");
            await s.Run("HowToCommand");
            await s.WaitFor("TutorialNewPage");
        }

        [Fact]
        public async Task TariffsListTheServersPassesAndTickets()
        {
            using var s = await OpenHelp();
            await s.Run("ServicesCommand");
            await s.WaitFor("ServicesPage");
            await s.Until(() => s.Vm.GetType().GetProperty("ListTariffTicketData").GetValue(s.Vm) != null);

            // Every fare the server holds must appear in some text shown on the page.
            var texts = await s.Texts();
            foreach (var fare in s.State.Fares)
                Assert.Contains(fare.Name, texts);
        }

        [Fact]
        public async Task SupportRequestSendsAPhotoScaledToFit2000By2000()
        {
            using var s = await OpenHelp();
            await s.Run("HelpdeskCommand");
            await s.WaitFor("FeedbackPage");
            await s.Until(() => s.Vm.GetType().GetProperty("Themes").GetValue(s.Vm) != null);

            // The user picks a 3000x1500 photo.
            var photo = Path.Combine(s.DataDir, "photo.png");
            // The expected 2000x1000 is this photo scaled by 2/3. That is the larger side, 3000,
            // brought to 2000, with the aspect ratio kept, so 1500 becomes 1000.
            using (var bitmap = new SKBitmap(3000, 1500))
            using (var file = File.Create(photo))
                bitmap.Encode(file, SKEncodedImageFormat.Png, 100);
            // The document picker hands back this path when FileAddCommand1 asks for a file.
            Android.App.DocumentsUI.PickedFile = photo;
            await s.Run("FileAddCommand1");
            await s.Until(() => (bool)s.Vm.GetType().GetProperty("FileSelected1").GetValue(s.Vm));

            // Submit waits for a subject and a valid e-mail.
            await s.Set("FeedbackText", "The validator ate my card");
            await s.Set("Email", "user@cyvito.example");
            // Text and a valid e-mail are not enough while no subject is selected.
            Assert.False(await s.Get<bool>("IsSubmitEnabled"));
            var subject = (await s.Get<IList>("Themes"))[1];
            await s.Set("SelectedTheme", subject);
            // With a subject set, user@cyvito still keeps Submit off; the full address turns it
            // on.
            await s.Set("Email", "user@cyvito");
            Assert.False(await s.Get<bool>("IsSubmitEnabled"));
            await s.Set("Email", "user@cyvito.example");
            Assert.True(await s.Get<bool>("IsSubmitEnabled"));

            await s.Run("SubmitCommand");
            await s.Until(() => s.State.Issues.Count == 1);
            var request = s.State.Issues[0].Request;
            // The Themes[1] picked above must carry the SubjectId of the server's Subjects[1].
            Assert.Equal(s.State.Subjects[1].SubjectId, request.SubjectId);
            Assert.Equal("user@cyvito.example", request.Email);
            // The single attachment travels Base64-encoded in FileBlob, and decoding it gives the
            // bitmap checked for size.
            using var sent = SKBitmap.Decode(System.Convert.FromBase64String(Assert.Single(request.Files).FileBlob));
            Assert.Equal((2000, 1000), (sent.Width, sent.Height));
        }

        [Fact]
        public async Task MapUrlCarriesTheHomeRegionAndLanguage()
        {
            using var s = new AppSession();
            s.SignIn().RegionId = s.State.Regions[1].RgnId;
            s.Prefs(new { CurrentCulture = "ru-RU" });
            // The base URL already has a query, so regid and lang must be appended with &, as
            // expected shows.
            s.State.ClientSettings["MapUrl"] = s.Server.Url + "map?mode=transit";
            await s.Launch("PayAsYouGoPage");

            await s.Run("MapCommand");
            await s.WaitFor("MapPage");
            var expected = $"{s.Server.Url}map?mode=transit&regid={s.State.Regions[1].RgnId}&lang=ru-RU";
            await s.Until(() => s.Vm.GetType().GetProperty("MapUrl").GetValue(s.Vm) as string == expected);
        }
    }
}
