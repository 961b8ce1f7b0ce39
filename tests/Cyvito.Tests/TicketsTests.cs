/*
 * Lists the signed-in account's tickets and uses one on a card. Tests build cards with Card, issue
 * and activate fares on the server state, open the list through the home page's bottom bar with
 * OpenTickets, and read each entry through Cards, which renders the item's template and collects
 * its shown labels. The detail page's barcode is checked against the phone's MediumSid, and its
 * animation against the stored ApData. Using a ticket depends on the confirmation answer and, with
 * manual activation on, on the card picked from an action sheet; the dialog log then shows the
 * choices offered.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Cyvito.ApiModel.Client;
using Cyvito.Server;
using Xamarin.Forms;
using Xunit;

namespace Cyvito.Tests
{
    // My tickets, and using a ticket on a card.
    [Collection("app")]
    public class TicketsTests
    {
        [Fact]
        public async Task TicketsAreListedAndOneIsUsedOnACardChosenFromTheActionSheet()
        {
            using var s = new AppSession();
            var a = s.SignIn();
            // The two cards have different numbers, so the action sheet can tell them apart.
            var (first, second) = (Card(s, a, "1234567890"), Card(s, a, "2222222222"));
            var onFirst = s.State.Issue(a, s.State.FindFare(102));
            s.State.Activate(a, onFirst.TktId, first.Id);
            var bought = s.State.Issue(a, s.State.FindFare(201));
            // With this setting on, using the unassigned ticket asks for a card in an action
            // sheet.
            s.State.ClientSettings["CLIENT_MAN_TICKET_ACT"] = "Y";

            await OpenTickets(s, 2);
            // Dates are formatted in the app's culture, so the expected text matches what the
            // labels show.
            var culture = await s.App.RunAsync(() => CultureInfo.CurrentCulture);
            var cards = await s.App.RunAsync(() => Cards(s.Page));
            Assert.Equal(2, cards.Count);
            // The activated ticket is drawn with template Ticket_10 and the bought one with
            // Ticket_11.
            Assert.StartsWith("Ticket_10:", cards[0]);
            Assert.Contains(string.Format(culture, "Valid to {0:g}, 10 trips, 1234567890 (#{1})", onFirst.ValidTo, first.Id), cards[0]);
            Assert.StartsWith("Ticket_11:", cards[1]);
            Assert.Contains(string.Format(culture, "Valid to {0:g}, Day pass, all zones", bought.ValidTo), cards[1]);

            await s.App.RunAsync(() => { dynamic vm = s.Vm; vm.SelectedTicket = vm.Items[1]; });
            await s.WaitFor("NORRAROTicketDetailPage");
            await s.Until(() => Vm(s).BarcodeValue != null && Vm(s).Ticket.GifImageSource != null);
            Assert.Contains("Unlimited train trips for a day.", await s.Texts());
            Assert.StartsWith("Ticket_11:", (await s.App.RunAsync(() => Cards(s.Page))).Single());
            var phone = a.Mediums.Single(m => m.TypeId == 10);
            var barcode = Convert.FromBase64String(await s.App.RunAsync(() => (string)Vm(s).BarcodeValue));
            // Bytes 6 to 21 of the barcode hash to the phone's MediumSid, as in the home page
            // tests.
            Assert.Equal(phone.MediumSid, SHA256.HashData(barcode.AsSpan(6, 16)));
            // The animation is the one the start stored from ApDataGet.
            var gif = await s.App.RunAsync(() => (StreamImageSource)Vm(s).Ticket.GifImageSource);
            using var data = new MemoryStream();
            (await gif.Stream(default)).CopyTo(data);
            // The stream's bytes must equal the EdData of the only ApData entry.
            Assert.Equal(s.State.ApData.Single().EdData, data.ToArray());

            // Queues two answers: Yes for the confirmation, then the second card's label for the
            // action sheet.
            AppSession.Answer("Yes", $"2222222222 (#{second.Id})");
            await s.Run("UseCommand");
            await s.WaitFor("NORRAROTicketsPage");
            // The phone's own card first, then the cards the ticket may go on.
            Assert.Contains(AppSession.Dialogs, d => d.Contains($"[{phone.UserName} (#{phone.Id})/1234567890 (#{first.Id})/2222222222 (#{second.Id})]"));
            Assert.Equal((second.Id, 1), (bought.MediumId, bought.IsActivated));
            await s.Until(() => Vm(s).Items.Count == 2 && Vm(s).Items[1].IsActivated);
            Assert.Contains($"Day pass, all zones, 2222222222 (#{second.Id})", (await s.App.RunAsync(() => Cards(s.Page)))[1]);
        }

        [Fact]
        public async Task ATicketOnACardGoesOnlyOnItOnceConfirmed()
        {
            using var s = new AppSession();
            var a = s.SignIn();
            Card(s, a, "1234567890");
            var card = Card(s, a, "2222222222");
            var ticket = s.State.Issue(a, s.State.FindFare(201));
            // Assigned directly to the card but not activated.
            ticket.MediumId = card.Id;

            await OpenTickets(s, 1);
            await s.App.RunAsync(() => { dynamic vm = s.Vm; vm.SelectedTicket = vm.Items[0]; });
            await s.WaitFor("NORRAROTicketDetailPage");
            await s.Until(() => Vm(s).BarcodeValue != null);

            // No answer: the confirmation is cancelled, and nothing changes.
            await s.Run("UseCommand");
            // With no answer queued, the single confirmation dialog is dismissed.
            await s.Until(() => AppSession.Dialogs.Count == 1);
            Assert.Equal("NORRAROTicketDetailPage", s.Page.GetType().Name);
            Assert.Equal(0, ticket.IsActivated);

            // Without activation by hand (CLIENT_MAN_TICKET_ACT N) the ticket is put on its card.
            AppSession.Answer("Yes");
            await s.Run("UseCommand");
            await s.WaitFor("NORRAROTicketsPage");
            // The ticket already has a card, so no action sheet is shown.
            Assert.DoesNotContain(AppSession.Dialogs, d => d.StartsWith("action sheet"));
            Assert.Equal((card.Id, 1), (ticket.MediumId, ticket.IsActivated));
        }

        static Medium Card(AppSession s, Account a, string number)
        {
            // The card is only added to the account's list; no ticket is tied to it here.
            var card = new Medium { Id = s.State.NewId(), TypeId = 1, DisplayNumber = number, Name = "Cyvito card" };
            a.Mediums.Add(card);
            return card;
        }

        // From home, through the bottom bar, until the list holds the given number of tickets.
        static async Task OpenTickets(AppSession s, int count)
        {
            await s.Launch("PayAsYouGoPage");
            await s.Run("TicketsCommand");
            await s.WaitFor("NORRAROTicketsPage");
            // Waiting for the count keeps the test from reading the list before it loads.
            await s.Until(() => Vm(s).Items.Count == count);
        }

        /// <summary>
        /// Returned as dynamic, so view-model members are resolved at run time.
        /// </summary>
        static dynamic Vm(AppSession s) => s.Vm;

        // Each listed ticket as the list draws it: the template its selector picks, bound to the
        // ticket; its name, then the texts it shows.
        static List<string> Cards(VisualElement page)
        {
            // Single throws unless the page holds exactly one CollectionView.
            var list = AppSession.Descendants(page).OfType<CollectionView>().Single();
            return list.ItemsSource.Cast<object>().Select(item =>
            {
                // ItemView builds the item's view from the list's template, so the type name shows
                // which template was chosen.
                var view = AppSession.ItemView(list, item);
                // Blank and hidden labels are dropped.
                var shown = AppSession.Descendants(view).OfType<Label>().Where(l => !string.IsNullOrWhiteSpace(l.Text) && AppSession.IsShown(l));
                return view.GetType().Name + ": " + string.Join(", ", shown.Select(l => l.Text));
            }).ToList();
        }
    }
}
