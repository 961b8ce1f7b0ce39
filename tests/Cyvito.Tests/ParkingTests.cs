/*
 * Exercises the parking screens for a signed-in account: vehicles, permits, and a session that is
 * priced, paid from the balance, prolonged and finished. OpenParking seeds one vehicle with the
 * given plate and hands back a session that the test must dispose. The helpers read the view model
 * and each list item by reflection, inside App.RunAsync or Until. They run item commands the same
 * way, so the tests can follow the list as it reloads.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Cyvito.ApiModel.Client.Parking;
using Xamarin.Forms;
using Xunit;

namespace Cyvito.Tests
{
    // Vehicles, a parking session started, prolonged and finished, permits.
    [Collection("app")]
    public class ParkingTests
    {
        /// <summary>
        /// The session is not disposed here; each caller takes it into a using.
        /// </summary>
        static async Task<(AppSession, Server.Account)> OpenParking(string plate)
        {
            var s = new AppSession();
            var account = s.SignIn();
            account.Vehicles.Add(new ListVehicleResponse { VehId = 900, VehType = 1, VehTypeName = "Car", RegNum = plate });
            await s.Launch("PayAsYouGoPage");
            await s.Menu("ParkingCommand");
            await s.WaitFor("ParkingPage");
            return (s, account);
        }

        static Task<IList> Items(AppSession s) => s.Get<IList>("Items");

        // The first ticket listed, if any (read on the main thread; a reload empties the list first).
        static object Ticket(AppSession s) => ((IList)s.Vm.GetType().GetProperty("Items").GetValue(s.Vm)).Cast<object>().FirstOrDefault();

        static async Task UntilCount(AppSession s, int count) =>
            await s.Until(() => ((IList)s.Vm.GetType().GetProperty("Items").GetValue(s.Vm)).Count == count);

        /// <summary>
        /// Reads any object's property, such as a list item's, on the app's thread and casts it to
        /// T.
        /// </summary>
        static Task<T> Of<T>(AppSession s, object o, string property) => s.App.RunAsync(() => (T)o.GetType().GetProperty(property).GetValue(o));

        // Taps a button of a ticket in the list.
        static Task Tap(AppSession s, object ticket, string command) => s.App.RunAsync(() => ((ICommand)ticket.GetType().GetProperty(command).GetValue(ticket)).Execute(null));

        /// <summary>
        /// SaveCommand's CanExecute tells whether the popup would accept Start.
        /// </summary>
        static Task<bool> CanSave(AppSession s) => s.App.RunAsync(() => ((ICommand)s.Vm.GetType().GetProperty("SaveCommand").GetValue(s.Vm)).CanExecute(null));

        [Fact]
        public async Task VehiclesAreAddedAndRemovedAndTheirPermitsShow()
        {
            var (s, account) = await OpenParking("OLD-1");
            using var _ = s;
            await s.Run("VehiclesCommand");
            await s.WaitFor("VehiclesPage");
            // The seeded vehicle is the only item at first.
            await UntilCount(s, 1);

            await s.Run("AddCommand");
            await s.WaitFor("AddVehiclePopup");
            await s.Until(() => s.Vm.GetType().GetProperty("SelectedType").GetValue(s.Vm) != null);
            await s.Set("RegNum", "10-AA-100");
            await s.Run("SaveCommand");
            await s.WaitFor("VehiclesPage");
            await UntilCount(s, 2);

            // OLD-1 is selected and deleted after the confirmation answered Yes; the server
            // account must then hold only the new plate.
            await s.Set("SelectedItem", (await Items(s)).Cast<dynamic>().Single(v => v.RegNum == "OLD-1"));
            AppSession.Answer("Yes");
            await s.Run("DeleteCommand");
            await UntilCount(s, 1);
            Assert.Equal("10-AA-100", Assert.Single(account.Vehicles).RegNum);

            // The server's permit for that plate.
            await s.Run("GoBackCommand");
            await s.WaitFor("ParkingPage");
            await s.Run("ParkingPermitsCommand");
            await s.WaitFor("ParkingPermitsPage");
            await UntilCount(s, 1);
            // Selecting the first permit in the CollectionView opens its details page.
            await s.App.RunAsync(() => { var list = s.Shown<CollectionView>(_ => true); list.SelectedItem = list.ItemsSource.Cast<object>().First(); });
            await s.WaitFor("ParkingPermitDetailsPage");
            var texts = await s.Texts();
            var permit = s.State.ParkingPermits[0];
            Assert.Contains(permit.RegNum, texts);
            Assert.Contains(permit.SrvName, texts);
            Assert.Contains(permit.PermitTypeName, texts);

            // Back on the list, which clears its selection, no other details page opens.
            await s.Back();
            await s.WaitFor("ParkingPermitsPage");
            // Waits long enough for any stray navigation, which must not happen once the selection
            // is cleared.
            await Task.Delay(1000);
            Assert.Equal("ParkingPermitsPage", s.Page.GetType().Name);
        }

        [Fact]
        public async Task ParkingIsPricedPaidProlongedAndFinished()
        {
            var (s, account) = await OpenParking("77-ZZ-777");
            using var _ = s;
            account.Balance = 20;
            await s.Run("StartCommand");
            await s.WaitFor("StartParkingPopup");
            await s.Until(() => s.Vm.GetType().GetProperty("SelectedVehicle").GetValue(s.Vm) != null);
            await s.Set("ParkingTime", TimeSpan.FromMinutes(60));

            // A zone the server doesn't know: no price, and Start stays disabled.
            await s.Set("ParkingPlace", "999");
            // A second lets the price lookup for 999 return before the test checks that PriceStr
            // stayed empty.
            await Task.Delay(1000);
            Assert.Equal("", await s.Get<string>("PriceStr"));
            Assert.False(await CanSave(s));

            var zone = s.State.ParkingZones[0];
            var price = s.State.ParkingPrice(zone, 60);
            await s.Set("ParkingPlace", zone.Code);
            // The server's price for 60 minutes in the first zone, formatted with two decimals,
            // must appear in PriceStr.
            await s.Until(() => (s.Vm.GetType().GetProperty("PriceStr").GetValue(s.Vm) as string)?.Contains(price.ToString("0.00")) == true);
            Assert.True(await CanSave(s));
            await s.Run("SaveCommand");
            await s.WaitFor("ParkingPage");
            await UntilCount(s, 1);
            // Starting charges the price once, so 20 minus the price remains.
            Assert.Equal(20 - price, account.Balance);
            var ticket = (await Items(s))[0];
            var end = await Of<DateTime>(s, ticket, "EndDate");
            Assert.Equal(account.Parkings[0].EndDate, end);

            await Tap(s, ticket, "ProlongCommand");
            await s.WaitFor("ProlongParkingPopup");
            await s.Set("ParkingTime", TimeSpan.FromMinutes(30));
            await s.Until(() => !string.IsNullOrEmpty(s.Vm.GetType().GetProperty("PriceStr").GetValue(s.Vm) as string));
            await s.Run("SaveCommand");
            await s.WaitFor("ParkingPage");
            // Prolonging reloads the list with new item objects. The test therefore waits for a
            // different first ticket and then reads it again.
            await s.Until(() => Ticket(s) is object t && t != ticket);
            ticket = await s.App.RunAsync(() => Ticket(s));
            Assert.Equal(end.AddMinutes(30), await Of<DateTime>(s, ticket, "EndDate"));
            // The 30-minute price is taken on top of the first charge.
            Assert.Equal(20 - price - s.State.ParkingPrice(zone, 30), account.Balance);

            // A ticket tapped in the list is no longer selected when the page comes back.
            var list = await s.App.RunAsync(() => AppSession.Descendants(s.Page).OfType<CollectionView>().First());
            // The ticket is selected on the app's thread, then the page is left and entered again.
            await s.App.RunAsync(() => list.SelectedItem = ticket);
            await s.Run("VehiclesCommand");
            await s.WaitFor("VehiclesPage");
            await s.Run("GoBackCommand");
            await s.WaitFor("ParkingPage");
            await s.Until(() => list.SelectedItem == null && Ticket(s) != null);

            AppSession.Answer("Yes");
            await Tap(s, await s.App.RunAsync(() => Ticket(s)), "FinishCommand");
            // Finish asks for confirmation, answered Yes above. The server then marks the parking
            // finished with 1, and the reloaded ticket hides its Finish button.
            await s.Until(() => account.Parkings[0].IsFinished == 1);
            await s.Until(() => Ticket(s) is object t && !(bool)t.GetType().GetProperty("IsFinishVisible").GetValue(t));
        }
    }
}
