// Stands in for the package Plugin.PayCards: scanning a bank card with the camera. The camera
// "sees" the card in PayCardsSettings, which a test sets; with none, the scan is cancelled (null).
using System.Threading.Tasks;

namespace Plugin.PayCards
{
    /// <summary>What the stand-in camera scans (stand-in settings, set by tests).</summary>
    public static class PayCardsSettings
    {
        public static PayCard Card { get; set; }
    }

    public class PayCard
    {
        public string CardNumber { get; set; }

        /// <summary>"MM/YY".</summary>
        public string ExpirationDate { get; set; }
    }

    public static class CrossPayCards
    {
        public static PayCardsScanner Current { get; } = new PayCardsScanner();
    }

    public class PayCardsScanner
    {
        public Task<PayCard> ScanAsync() => Task.FromResult(PayCardsSettings.Card);
    }
}
