using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Cyvito.ApiModel.Client;
using Plugin.PayCards;
using Xamarin.Forms;
using Xunit;

namespace Cyvito.Tests
{
    // Transport cards: the list, adding by number or camera, details and concessions.
    [Collection("app")]
    public class IdentifiersTests
    {
        // The item of a view model's list whose property has the value.
        internal static async Task<dynamic> Item(AppSession s, string list, string property, object value)
        {
            dynamic item = null;
            await s.Until(() => (item = ((IEnumerable)s.Vm.GetType().GetProperty(list).GetValue(s.Vm))?.Cast<object>()
                .FirstOrDefault(x => Equals(x.GetType().GetProperty(property).GetValue(x), value))) != null);
            return item;
        }

        // Opens AddIdentifierPage from the card list and picks the type by name.
        internal static async Task AddPage(AppSession s, string typeName)
        {
            await s.Menu("IdentifiersCommand");
            await s.WaitFor("IdentifiersPage");
            await s.Run("AddCommand");
            await s.WaitFor("AddIdentifierPage");
            await s.Set("SelectedIdentifierType", await Item(s, "AvailableMediumTypes", "Name", typeName));
        }

        [Fact]
        public async Task CardAddedByNumberOrScanned()
        {
            using var s = new AppSession();
            var account = s.SignIn();
            await s.Launch("PayAsYouGoPage");
            await AddPage(s, "Bank card");

            PayCardsSettings.Card = new PayCard { CardNumber = "4111111111111111", ExpirationDate = "07/28" };
            await s.Run("ScanCommand");
            PayCardsSettings.Card = null;
            Assert.Equal("4111 1111 1111 1111", await s.Get<string>("Number"));
            Assert.Equal((7, 2028), (await s.Get<int>("ValidThruMo"), await s.Get<int>("ValidThruYear")));

            // A student card: two letters, six digits, and the check code printed on it.
            await s.Set("SelectedIdentifierType", await Item(s, "AvailableMediumTypes", "Name", "Student card"));
            await s.Set("Series", "AB");
            await s.Set("Number", "12345");
            Assert.False(await s.Get<bool>("IsSaveEnabled"));
            await s.Set("Number", "123456");
            Assert.True(await s.Get<bool>("IsSaveEnabled"));
            AppSession.Answer("4321");
            await s.Run("Save");

            await s.WaitFor("IdentifiersPage");
            await Item(s, "Items", "Name", "Student card 3456");
            var card = Assert.Single(account.Mediums, m => m.TypeId == 3);
            Assert.Equal("AB 123456", card.DisplayNumber);
        }

        [Fact]
        public async Task CardRenamedGivenConcessionAndDeleted()
        {
            using var s = new AppSession();
            var account = s.SignIn();
            s.State.AddCard(account, new AddIdRequest { MediumType = 1, Number = "0000012345", Name = "Cyvito card 2345", Dependant = 1 });
            await s.Launch("PayAsYouGoPage");
            await s.Menu("IdentifiersCommand");
            await s.WaitFor("IdentifiersPage");
            await s.Run("SelectionCommand", await Item(s, "Items", "Name", "Cyvito card 2345"));
            await s.WaitFor("IdentifierDetailsPage");
            var card = account.Mediums.Single(m => m.TypeId == 1);

            // A name the server refuses (a blank one) leaves the card as it was, and the app runs on.
            AppSession.Answer(" ");
            await s.Tap("Rename");
            await s.Until(() => AppSession.Dialogs.Any(d => d.Contains("A name is required")));
            Assert.Equal("Cyvito card 2345", card.Name);
            AppSession.Answer("School pass");
            await s.Tap("Rename");
            await s.Until(() => card.Name == "School pass");

            await s.Until(() => ((dynamic)s.Vm).IsPrivButtonVisible);
            // A concession with no documents, picked first, is saved as it is.
            await s.Run("PrivCommand");
            await SetConcession(s, "Child under 7", null);
            await s.WaitFor("IdentifierDetailsPage");
            Assert.Equal((3, null), (card.PrivilegeId, card.DocNum));

            AppSession.Answer("Yes");
            await s.Run("DeleteCommand");
            await s.WaitFor("IdentifiersPage");
            await s.Until(() => account.Mediums.All(m => m.TypeId != 1));
        }

        [Fact]
        public async Task ClientConcessionWithDocument()
        {
            using var s = new AppSession();
            var account = s.SignIn();
            await s.Launch("PayAsYouGoPage");
            await s.Menu("ProfileCommand");
            await s.WaitFor("UserProfilePage");
            await s.Run("ConsessionCommand");
            await s.WaitFor("ConsessionPage");
            // The button shows once the personal data has come.
            await Shows(s, "Update");
            await s.Run("PrivCommand");
            await SetConcession(s, "Pensioner", "Passport");
            await s.WaitFor("ConsessionPage");
            Assert.Equal((2, 3, "S-77"), (account.PrivCateg, account.DocType, account.DocNum));
            await Shows(s, "Pensioner");
        }

        // Waits until the current page shows the text.
        internal static async Task Shows(AppSession s, string text)
        {
            for (int i = 0; !(await s.Texts()).Contains(text); i++)
            {
                Assert.True(i < 200, $"{s.Page.GetType().Name} doesn't show {text}");
                await Task.Delay(100);
            }
        }

        // On PrivPage: picks the concession and its document, if any, types the number and picks a
        // date to come, and saves (confirming the warning and the success alert).
        static async Task SetConcession(AppSession s, string concession, string document)
        {
            await s.WaitFor("PrivPage");
            await s.Pick(concession);
            AppSession.Answer("OK");
            if (document != null)
            {
                await s.Until(() => s.Page.FindByName<Picker>("docPicker").Items.Contains(document));
                await s.Pick(document);
                await s.Type("Number", "S-77");
                await s.App.RunAsync(() => { s.Shown<DatePicker>(_ => true).Date = System.DateTime.Today.AddYears(2); });
                AppSession.Answer("OK");
            }
            await s.Until(() => s.Shown<Button>(b => b.Text == "Save").IsEnabled);
            await s.Tap("Save");
        }
    }
}
