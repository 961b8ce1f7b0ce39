/*
 * Covers the profile area. Each test signs in, seeds balances, history, a basket or devices in the
 * server state, then moves through menu commands, waiting for each page by name before reading
 * view-model lists. The helpers reach view models only by reflection, so a renamed property fails
 * at run time, not at compile time. Items copies a list on the app's thread through RunAsync,
 * giving the test a stable snapshot while the page may still be updating it. The push test feeds
 * the Firebase service directly, then checks notifications, stored preferences and the device
 * record the server receives at the next launch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using NotificationManager = Android.App.NotificationManager;
using Cyvito.ApiModel.Client;
using Firebase.Messaging;
using Xamarin.Forms;
using Xunit;
using Launcher = Xamarin.Essentials.Launcher;
using Preferences = Xamarin.Essentials.Preferences;

namespace Cyvito.Tests
{
    // Profile, balance, personal data, history and its rows, pushes and notifications.
    [Collection("app")]
    public class ProfileTests
    {
        /// <summary>
        /// Reflection read, shared with SettingsTests through using static.
        /// </summary>
        internal static object Prop(object o, string name) => o.GetType().GetProperty(name).GetValue(o);

        /// <summary>
        /// Executes with a null parameter on the calling thread; callers that touch UI state wrap
        /// it in s.App.RunAsync.
        /// </summary>
        internal static void Run(object o, string command) => ((ICommand)Prop(o, command)).Execute(null);

        internal static Task<List<object>> Items(AppSession s, string list) => s.App.RunAsync(() => ((IEnumerable)Prop(s.Vm, list)).Cast<object>().ToList());


        [Fact]
        public async Task BalancePopupAndPersonalDataShowTheServersValues()
        {
            using var s = new AppSession();
            var a = s.SignIn();
            (a.Balance, a.Name) = (12.5m, "Aysel");
            // With the bonus setting on and a bonus of 3 on the first fund, the popup lists a
            // second row, "City bonus 3.00", after the balance.
            s.State.ClientSettings["CLIENT_BONUS_AVL"] = "Y";
            s.State.Funds(a)[0].BonusAmount = 3;
            await s.Launch("PayAsYouGoPage");
            await s.Menu("ProfileCommand");
            await s.WaitFor("UserProfilePage");

            await s.Run("BalanceCommand");
            await s.WaitFor("BalancePopup");
            await s.Until(() => ((IList)Prop(s.Vm, "Items")).Count > 0);
            Assert.Equal(new[] { "Balance 12.50", "City bonus 3.00" }, (await Items(s, "Items")).Select(x => $"{Prop(x, "Name")} {Prop(x, "AmountStr")}"));
            await s.Run("OkCommand");

            await s.WaitFor("UserProfilePage");
            await s.Run("PersonalDataCommand");
            await s.WaitFor("PersonalDataPage");
            await s.Until(() => Prop(Prop(s.Vm, "PersData"), "Name") != null);
            Assert.Contains("Aysel", await s.Texts());
            // The page shows the signed-in phone with a space after the country code.
            Assert.Contains("+994 501234567", await s.Texts());
        }

        [Fact]
        public async Task HistoryListsTheRangeByTypeAndARowOpensItsTicketReceiptFeedbackAndBasket()
        {
            using var s = new AppSession();
            var a = s.SignIn();
            a.Balance = 10;
            s.State.Record(a, 2, "Top-up", 10);
            // Record returns the history entry, so its time can be moved 10 days back, outside
            // today's range.
            s.State.Record(a, 2, "Old top-up", 5).Op_time = DateTime.Now.AddDays(-10);
            // The basket holds one item of fare 101 paid from source 0 with 0.5; the Basket page
            // checks both later.
            s.State.AddBasket(a, new AddBasketRequest { BasketItems = new[] { new AddBasketRequest.Basketitem { TrfId = 101, Cnt = 1 } }, SrcId1 = 0, Amount1 = 0.5m });
            await s.Launch("PayAsYouGoPage");
            await s.Menu("HistoryCommand");
            await s.WaitFor("HistoryPage");
            // Today's range leaves out the older top-up; the list has a blank row at each end.
            await s.Until(() => ((IList)Prop(s.Vm, "History")).Count == 4);
            var rows = await Items(s, "History");
            Assert.Equal(new[] { null, "Purchase: Single trip", "Top-up", null }, rows.Select(x => (string)Prop(x, "Description")));
            // Type index 2 keeps only the top-up, leaving 3 rows once the blank ends are counted.
            await s.Set("SelectedTypeIndex", 2);
            await s.Run("Filter");
            await s.Until(() => ((IList)Prop(s.Vm, "History")).Count == 3);
            Assert.Equal("Top-up", Prop((await Items(s, "History"))[1], "Description"));

            // rows is the snapshot taken before filtering, so index 1 is still the purchase.
            var purchase = rows[1];
            var trnId = (int)Prop(purchase, "TrnId");
            // Every context-menu choice starts from the history page: the action-sheet answer is
            // queued before the row's command runs on the app's thread.
            async Task Open(string item)
            {
                await s.WaitFor("HistoryPage");
                AppSession.Answer(item);
                await s.App.RunAsync(() => Run(purchase, "ContextCommand"));
            }

            await Open("Ticket details");
            await s.WaitFor("TicketDetailsPage");
            // TicketOf maps the history entry to its ticket, whose number must appear on the
            // details page.
            var ticket = s.State.TicketOf(a, a.History.Single(x => x.TrnId == trnId));
            await s.Until(() => Prop(s.Vm, "TicketNumber") != null);
            Assert.Contains(ticket.TicketNumber, await s.Texts());
            Assert.Contains("Single trip", await s.Texts());
            await s.Run("GoBackCommand");

            await Open("Bank receipt");
            await s.Until(() => Launcher.Opened.Count > 0 && Launcher.Opened[^1].Contains($"trnId={trnId}"));
            // The receipt link is fetched over HTTP and must name the operation.
            var receipt = await new HttpClient().GetStringAsync(Launcher.Opened[^1]);
            Assert.Contains($"Operation {trnId}", receipt);

            await Open("Leave feedback");
            var page = await s.WaitFor("TicketFeedbackPage");
            await s.App.RunAsync(() =>
            {
                var feedback = (View)AppSession.Descendants(page).Single(e => e.GetType().Name == "Feedback");
                // The first horizontal StackLayout holds the stars; tapping index 3 gives a rating
                // of 4, which is checked against the saved feedback.
                var stars = AppSession.Descendants(feedback).OfType<StackLayout>().First(x => x.Orientation == StackOrientation.Horizontal).Children;
                ((TapGestureRecognizer)stars[3].GestureRecognizers[0]).SendTapped(stars[3]);
                AppSession.Descendants(feedback).OfType<Editor>().Single().Text = "Clean bus";
                ((IButtonController)AppSession.Descendants(feedback).OfType<Button>().First()).SendClicked();
            });
            await s.Until(() => (bool)Prop(s.Vm, "FeedbackIsSent"));
            var saved = a.History.Single(x => x.TrnId == trnId).Feedback;
            Assert.Equal((4, "Clean bus"), (saved.Rating, saved.Comment));
            await s.Run("GoBackCommand");

            await Open("Basket");
            await s.WaitFor("BasketPage");
            await s.Until(() => ((IList)Prop(s.Vm, "Sources")).Count > 0);
            Assert.Equal("Single trip", Prop((await Items(s, "Basket")).Single(), "TrfName"));
            // Matches the Amount1 of 0.5 given to AddBasket; the value is compared as a double.
            Assert.Equal(0.5, Prop((await Items(s, "Sources")).Single(), "Amount"));
        }

        [Fact]
        public async Task APushTokenReachesTheServerAtTheNextLoginAndPushesAreShownKeptAndListed()
        {
            using var s = new AppSession();
            s.SignIn();
            await s.Launch("PayAsYouGoPage");
            // InstallId keys the server's device table, which has no entry for it before any token
            // arrives.
            var install = Preferences.Get("InstallId", null);
            Assert.False(s.State.Devices.ContainsKey(install));
            // Shown is read as a baseline, so only the two new notifications are compared.
            var shown = NotificationManager.Shown.Count;

            FirebaseMessagingService.DeliverNewToken("token-1");
            FirebaseMessagingService.DeliverMessage(new RemoteMessage("Your ticket is ready"));
            // A message with no notification text and only a "text" data entry must still be shown
            // with that text.
            var dataOnly = new RemoteMessage();
            dataOnly.Data["text"] = "Top-up received";
            FirebaseMessagingService.DeliverMessage(dataOnly);
            await s.Until(() => NotificationManager.Shown.Count == shown + 2);
            Assert.Equal(new[] { "Your ticket is ready", "Top-up received" }, NotificationManager.Shown.Skip(shown).Select(n => n.Text));
            var kept = Preferences.Get("LastNotifications", null);
            Assert.Contains("Your ticket is ready", kept);
            Assert.Contains("Top-up received", kept);

            // The token reaches the server only at the next launch's login, so the device entry
            // appears after relaunching.
            await s.Launch("PayAsYouGoPage");
            await s.Until(() => s.State.Devices.ContainsKey(install));
            Assert.Equal(("token-1", "fcm"), (s.State.Devices[install].Handle, s.State.Devices[install].Platform));

            s.State.Push(install, "Trams run late today, see www.cyvito.example");
            // Pushed to a different install id, so it must not appear in this phone's list.
            s.State.Push("another-install", "Not for this phone");
            await s.Menu("ProfileCommand");
            await s.WaitFor("UserProfilePage");
            await s.Run("NotificationsCommand");
            await s.WaitFor("NotificationsPage");
            await s.Until(() => ((IList)Prop(s.Vm, "Items")).Count > 0);
            Assert.Equal("Trams run late today, see www.cyvito.example", Prop((await Items(s, "Items")).Single(), "Text"));
            // A tap opens the message's link, which has no scheme.
            await s.App.RunAsync(() => { var list = s.Shown<ListView>(_ => true); list.SelectedItem = list.ItemsSource.Cast<object>().Single(); });
            await s.Until(() => { lock (Launcher.Opened) return Launcher.Opened.Contains("http://www.cyvito.example/"); });
        }
    }
}
