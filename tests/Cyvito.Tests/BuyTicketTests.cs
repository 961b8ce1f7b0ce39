/*
 * UI tests that drive ticket buying end to end through an AppSession: each test signs in, reaches
 * the buying page with Open, steps through service, route, station and fare with Pick, pays with
 * Checkout, then checks the account's balance, tickets, baskets and funds. Progress is read from
 * the view model's CurrentPageCustomState, so every action is followed by a wait for the next
 * state. Dialog answers are queued with AppSession.Answer before the action that raises them. The
 * app collection keeps these tests from running in parallel with each other.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using Cyvito.Server;
using Xamarin.Forms;
using Xunit;

namespace Cyvito.Tests
{
    // Buying tickets on NORRAROBuyTicketPage, from a service to the tickets list.
    [Collection("app")]
    public class BuyTicketTests
    {
        // From the wallet page through the bottom bar's tickets page to the buying page.
        static async Task<Account> Open(AppSession s, decimal balance = 20M)
        {
            // The balance is set first, and the method returns only once the service step is
            // current, so a test can Pick a service straight away.
            var account = s.SignIn();
            account.Balance = balance;
            await s.Launch("PayAsYouGoPage");
            await s.Run("TicketsCommand");
            await s.WaitFor("NORRAROTicketsPage");
            await s.Run("BuyTicketsCommand");
            await s.WaitFor("NORRAROBuyTicketPage");
            await s.Until(() => Vm(s).CurrentPageCustomState == "Service");
            return account;
        }

        /// <summary>
        /// dynamic lets the tests read view-model members by name without its type.
        /// </summary>
        static dynamic Vm(AppSession s) => s.Vm;

        // Taps the row of the named list that shows this text, then waits for the next step.
        static async Task Pick(AppSession s, string list, string text, string next)
        {
            // The selection runs inside App.RunAsync; setting SelectedItem is what moves the flow
            // to its next step.
            await s.App.RunAsync(() =>
            {
                var view = s.Page.FindByName<ListView>(list);
                // Grouped lists are flattened so that rows from every group are searched.
                var rows = view.IsGroupingEnabled ? view.ItemsSource.Cast<IEnumerable>().SelectMany(g => g.Cast<object>()) : view.ItemsSource.Cast<object>();
                // A row matches when any of its string properties equals text; Single throws if no
                // row or more than one row matches.
                view.SelectedItem = rows.Single(r => r.GetType().GetProperties().Any(p => p.PropertyType == typeof(string) && (string)p.GetValue(r) == text));
            });
            // With next null, the caller waits itself, for example for a dialog.
            if (next != null)
                await s.Until(() => Vm(s).CurrentPageCustomState == next);
        }

        static async Task Checkout(AppSession s, string method, string next)
        {
            await s.Tap("Checkout");
            await s.Until(() => Vm(s).CurrentPageCustomState == "PaymentMethod");
            await Pick(s, "paymentMethodList", method, next);
        }

        // A tap on a cart line's counter arrow (the left one takes a ticket away, the right one adds
        // one), on the view the cart's template draws for the line.
        static Task TapArrow(AppSession s, int line, bool right) => s.App.RunAsync(() =>
        {
            var list = s.Page.FindByName<CollectionView>("cartList");
            dynamic item = list.ItemsSource.Cast<object>().ElementAt(line);
            var view = AppSession.ItemView(list, (object)item);
            object command = right ? item.RightTappedCommand : item.LeftTappedCommand;
            // The arrow is the descendant whose tap recognizer is bound to the line's own command,
            // and the tap is sent to it as a user's tap would be.
            var arrow = AppSession.Descendants(view).OfType<View>().First(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any(g => g.Command == command));
            ((TapGestureRecognizer)arrow.GestureRecognizers[0]).SendTapped(arrow);
        });

        // A tap on the cart above the steps before it.
        static Task TapCart(AppSession s) => s.App.RunAsync(() =>
        {
            // The cart is the BoxView whose grandparent is the BuyTicketTabHeader.
            var box = s.Shown<BoxView>(b => b.Parent?.Parent?.GetType().Name == "BuyTicketTabHeader");
            ((TapGestureRecognizer)box.GestureRecognizers[0]).SendTapped(box);
        });

        // The user's swipe on the step carousel back to the step before.
        static Task SwipeBack(AppSession s) => s.App.RunAsync(() => { ((dynamic)s.Page.FindByName<View>("stepCarousel")).Swipe(false); });

        [Fact]
        public async Task TwoFlatTicketsPaidByCardAtFullPriceAfterARefusedCouponAndADecline()
        {
            using var s = new AppSession();
            var account = await Open(s);
            await Pick(s, "serviceList", "City bus", "Fare");
            await Pick(s, "fareList", "10 trips", "Cart");
            await TapArrow(s, 0, true);
            // Two "10 trips" tickets come to 9.00 ₼ in all.
            Assert.Contains("9.00 ₼", await s.Texts());

            // A refused coupon is no part of the payment.
            await s.Tap("Checkout");
            await s.Until(() => Vm(s).CurrentPageCustomState == "PaymentMethod");
            await s.Type("Coupon", "NOSUCH1");
            // OK is queued before Apply for the refusal dialog, which becomes dialog number one.
            AppSession.Answer("OK");
            await s.Tap("Apply");
            await s.Until(() => AppSession.Dialogs.Count == 1);

            // A declined payment, tried again, leads back to the cart.
            s.State.DeclinePayments = true;
            // Yes answers the retry question after the decline; the flow returns to the cart with
            // a second dialog counted.
            AppSession.Answer("Yes");
            await Pick(s, "paymentMethodList", "Bank card", null);
            await s.Until(() => AppSession.Dialogs.Count == 2 && Vm(s).CurrentPageCustomState == "Cart");
            s.State.DeclinePayments = false;
            await Checkout(s, "Bank card", null);
            await s.WaitFor("NORRAROTicketsPage");
            await s.Until(() => ((ICollection)Vm(s).Items).Count == 2);
            // Both tickets are issued and the coupon never took effect: the single card part is
            // the full 9, and the wallet stays at 20.
            Assert.Equal(2, account.Tickets.Count(t => t.TktName == "10 trips"));
            Assert.Equal(9M, account.Baskets.Last().Parts.Single().Amount);
            Assert.Equal(20M, account.Balance);
        }

        [Fact]
        public async Task ZonedTicketAndAMonthlyPassPaidFromTheWallet()
        {
            using var s = new AppSession();
            var account = await Open(s, 40M);
            await Pick(s, "serviceList", "Suburban train", "TariffRoute");
            await Pick(s, "tariffRouteList", "North line", "Origin");
            await Pick(s, "originList", "Central station", "Destination");
            await Pick(s, "destinationList", "Seaside", "Fare");
            // The single journey runs from Central station to Seaside; its StopTo is asserted as 4
            // below.
            await Pick(s, "fareList", "Single journey", "Cart");

            // A swipe back to the service step clears the choices after it; the cart above the
            // steps leads back to the cart.
            await s.Tap("Add ticket");
            await s.Until(() => Vm(s).CurrentPageCustomState == "Service");
            await Pick(s, "serviceList", "City bus", "Fare");
            await SwipeBack(s);
            // Swiping back to Service leaves one carousel item and clears the service choice, so
            // the bus never reaches the cart.
            await s.Until(() => Vm(s).CurrentPageCustomState == "Service" && Vm(s).CarouselItems.Count == 1);
            Assert.Null(Vm(s).ServiceSelectedItem);
            await TapCart(s);
            await s.Until(() => Vm(s).CurrentPageCustomState == "Cart");
            Assert.Single(Vm(s).TicketItems);

            // A fare with a calendar asks for its start month first.
            await s.Tap("Add ticket");
            await s.Until(() => Vm(s).CurrentPageCustomState == "Service");
            await Pick(s, "serviceList", "City bus", "Fare");
            await Pick(s, "fareList", "Monthly pass", null);
            // The calendar is set to next month; the pass is expected to start on that month's
            // first day, for example 15 June gives AddDays(-14), which is 1 June.
            var month = DateTime.Today.AddMonths(1);
            await s.Pick(month.Year.ToString());
            await s.Pick(month.Month.ToString());
            await s.Tap("OK");
            await s.Until(() => Vm(s).CurrentPageCustomState == "Cart");
            await Checkout(s, "Mobile balance", "Ready");

            // The wallet pays both: 40 minus the server's price for the zoned ticket (stops 1 to
            // 4), minus 30 for the pass.
            Assert.Equal(40M - s.State.Price(s.State.FindFare(202), 1, 4) - 30M, account.Balance);
            Assert.Equal(4, account.Tickets.Single(t => t.TktName == "Single journey").StopTo);
            Assert.Equal(month.AddDays(1 - month.Day), account.Tickets.Single(t => t.TktName == "Monthly pass").ValidFrom);
            await s.Tap("Finish");
            await s.WaitFor("NORRAROTicketsPage");
            await s.Until(() => ((ICollection)Vm(s).Items).Count == 2);
        }

        // A bonus fund pays at most MaxBuyPct percent of a basket, alone or as one side of a split.
        [Fact]
        public async Task BonusPaysAtMostItsShareOfTheBasket()
        {
            using var s = new AppSession();
            // Bonus and split payment are switched on before Open.
            s.State.ClientSettings["CLIENT_BONUS_AVL"] = "Y";
            s.State.ClientSettings["CLIENT_SPLIT_PAYMENT"] = "Y";
            var account = await Open(s);
            var fund = s.State.Funds(account)[0];
            fund.MoneyAmount = 10M;
            await Pick(s, "serviceList", "Ferry", "Line");
            await Pick(s, "lineList", "Harbour line", "Origin");
            await Pick(s, "originList", "Pier", "Destination");
            await Pick(s, "destinationList", "Lighthouse", "Fare");
            await Pick(s, "fareList", "Crossing", "Cart");
            await Checkout(s, "City bonus", null);
            var refused = "You can spend at most 50% of a purchase from City bonus";
            // The basket costs 4, so the bonus may pay at most 2; paying everything from it is
            // refused.
            await s.Until(() => AppSession.Dialogs.Count(d => d.Contains(refused)) == 1);

            await Pick(s, "paymentMethodList", "Split payment", "Split");
            await s.Set("SplitCarouselSelectedIndex2", 2);
            // A slider value of 3 on the bonus side is over the cap of 2 and is refused; 2 passes.
            // The fund then goes from 10 to 8 and the wallet from 20 to 18.
            await s.Set("SplitSliderValue2", 3M);
            await s.Run("SplitCheckoutCommand");
            await s.Until(() => AppSession.Dialogs.Count(d => d.Contains(refused)) == 2);
            await s.Set("SplitSliderValue2", 2M);
            await s.Run("SplitCheckoutCommand");
            await s.Until(() => Vm(s).CurrentPageCustomState == "Ready");
            Assert.Equal(8M, fund.MoneyAmount);
            Assert.Equal(18M, account.Balance);
        }

        [Fact]
        public async Task AfterARefusedWalletPaymentBackToTheCartOneTicketLessAndACouponLowerTheSum()
        {
            using var s = new AppSession();
            var account = await Open(s, 8M);
            await Pick(s, "serviceList", "Suburban train", "TariffRoute");
            await Pick(s, "tariffRouteList", "Day pass, all zones", "Cart");
            await s.Tap("Add ticket");
            await s.Until(() => Vm(s).CurrentPageCustomState == "Service");
            await Pick(s, "serviceList", "City bus", "Fare");
            await Pick(s, "fareList", "10 trips", "Cart");
            await Checkout(s, "Mobile balance", null);
            // The 8 in the wallet cannot cover the day pass and the 10 trips together.
            await s.Until(() => AppSession.Dialogs.Any(d => d.Contains("not enough money")));

            // From the payment step a swipe back to the cart, where the 10 trips go.
            await SwipeBack(s);
            await s.Until(() => Vm(s).CurrentPageCustomState == "Cart");
            // Yes is queued for the question the left tap raises; afterwards the 10 trips line is
            // gone and one ticket item remains.
            AppSession.Answer("Yes");
            await TapArrow(s, 1, false);
            await s.Until(() => Vm(s).TicketItems.Count == 1);
            await s.Tap("Checkout");
            await s.Until(() => Vm(s).CurrentPageCustomState == "PaymentMethod");
            await s.Type("Coupon", "save20");
            await s.Tap("Apply");
            await s.Until(() => Vm(s).CouponDiscount > 0);
            Assert.Contains("4.00 ₼", await s.Texts());

            await Pick(s, "paymentMethodList", "Mobile balance", "Ready");
            // The coupon lowers the sum to 4.00, so the wallet goes from 8 to 4. The coupon typed
            // as save20 is marked used under SAVE20.
            Assert.Equal(4M, account.Balance);
            Assert.Equal("Day pass, all zones", account.Tickets.Single().TktName);
            Assert.True(s.State.Coupons.Single(c => c.No == "SAVE20").Used);
        }
    }
}
