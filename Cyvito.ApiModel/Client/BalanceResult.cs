/*
 * Result holding a single decimal Balance, with no JSON attributes.
 */
namespace Cyvito.ApiModel.Client
{
    public class BalanceResult
    {
        public decimal Balance { get; set; }
    }
}
