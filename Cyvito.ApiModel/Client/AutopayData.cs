/*
 * Holds an integer Autopay, two card strings and two decimals, Threshold and Amount.
 */
namespace Cyvito.ApiModel.Client
{
    public class AutopayData
    {
        public int Autopay { get; set; }
        public string CardNum { get; set; }
        public string CardType { get; set; }
        public decimal Threshold { get; set; }
        public decimal Amount { get; set; }
    }
}
