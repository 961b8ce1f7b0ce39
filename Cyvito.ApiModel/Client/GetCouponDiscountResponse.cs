/*
 * Response with a single decimal read from the JSON key amount.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class GetCouponDiscountResponse
    {
        [JsonProperty("amount")]
        public decimal Amount { get; set; }
    }
}
