using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xunit;

namespace Cyvito.Tests
{
    // The wallet top-up (PaymentPage) and the linked card with auto top-up
    // (ChangePaymentSourcePage), from the menu of a signed-in client.
    [Collection("app")]
    public class TopUpTests
    {
        // Opens PaymentPage, waits for its methods and balances, taps the method of that type and
        // types the amount.
        static async Task TopUpForm(AppSession s, int paymentType, string sum)
        {
            await s.Menu("PaymentCommand");
            await s.WaitFor("PaymentPage");
            await s.App.RunAsync(() =>
            {
                var list = s.Shown<ListView>(_ => true);
                list.SelectedItem = list.ItemsSource.Cast<dynamic>().First(i => i.PaymentType == paymentType);
            });
            await s.App.RunAsync(() => { s.Page.FindByName<Entry>("AmountEntry").Text = sum; });
        }

        [Fact]
        public async Task TopUpByBankCardAndPhoneCreditsTheWalletWithItsCentsAndTheLimitRefuses()
        {
            using var s = new AppSession();
            var account = s.SignIn();
            account.Balance = 5;
            await s.Launch("PayAsYouGoPage");

            await TopUpForm(s, 1, "600");
            await s.Tap("Top up wallet");
            await s.Until(() => AppSession.Dialogs.Any(d => d.Contains(s.State.PayLimitMessage)));
            Assert.Equal(5, account.Balance);

            // The bank's page takes the money; its return ends the page.
            await s.App.RunAsync(() => { s.Page.FindByName<Entry>("AmountEntry").Text = "12.34"; });
            await s.Tap("Top up wallet");
            await s.WaitFor("PayAsYouGoPage");
            Assert.Equal(17.34m, account.Balance);
            await s.Until(() => ((dynamic)s.Vm).BalanceStr == "Balance: 17.34 ₼");

            // A phone charge has no page: the amount keeps its leading zero, and its point in
            // another language.
            s.Prefs(new { CurrentCulture = "ru-RU" });
            await s.Launch("PayAsYouGoPage");
            await TopUpForm(s, 2, "0.5");
            await s.Tap("Top up wallet");
            await s.WaitFor("PayAsYouGoPage");
            Assert.Equal(17.84m, account.Balance);
        }

        [Fact]
        public async Task LinkACardSetAutoTopUpAndUnlinkIt()
        {
            using var s = new AppSession();
            var account = s.SignIn();
            await s.Launch("PayAsYouGoPage");
            await s.Menu("PaymentCommand");
            await s.WaitFor("PaymentPage");
            Assert.True(((dynamic)s.Vm).IsLinkedCardAvailable);
            await s.Run("ChangePaymentSource");
            await s.WaitFor("ChangePaymentSourcePage");

            // The card is linked on the bank's page; the form keeps what was entered.
            await s.Set("IsChecked", true);
            await s.Set("Balance", 5m);
            await s.Set("Topup", 10m);
            await s.Run("CardAddCommand");
            await s.Until(() => ((dynamic)s.Vm).CardNum == "**** 1111");
            await s.Run("SaveCommand");
            await s.Until(() => AppSession.Dialogs.Any(d => d.Contains("Updated successfully")));
            Assert.Equal((1, 5m, 10m), (account.Autopay.Autopay, account.Autopay.Threshold, account.Autopay.Amount));

            AppSession.Answer("Yes");
            await s.Run("CardRemoveCommand");
            await s.Until(() => account.Autopay.CardNum == null);
            Assert.Equal(0, account.Autopay.Autopay);
        }
    }
}
