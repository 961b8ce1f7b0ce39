/*
 * Holds the two decimals Threshold and Amount, which also appear in AutopayData.
 */
namespace Cyvito.ApiModel.Client
{
    public class AutopayParams
    {
        public decimal Threshold { get; set; }
        public decimal Amount { get; set; }
    }
}
