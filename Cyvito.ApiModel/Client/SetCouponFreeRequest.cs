/*
 * Request body carrying a coupon number and an external basket id, both as strings.
 */
namespace Cyvito.ApiModel.Client
{
    using Newtonsoft.Json;

    public class SetCouponFreeRequest
    {
        [JsonProperty("cpnNo")]
        public string CpnNo { get; set; }

        [JsonProperty("basketExtId")]
        public string BasketExtId { get; set; }
    }
}
