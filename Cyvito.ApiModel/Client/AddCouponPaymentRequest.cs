/*
 * Request body with a single string sent under the JSON key cpnNo.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class AddCouponPaymentRequest
    {
        [JsonProperty("cpnNo")]
        public string CpnNo { get; set; }
    }
}
