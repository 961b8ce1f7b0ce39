/*
 * Json.NET target for a payment start result: an order id and a form URL string, or an error code
 * and message.
 */
namespace Cyvito.ApiModel.Client
{
    using Newtonsoft.Json;

    public class PaymentResponse
    {
        [JsonProperty("orderId")]
        public string OrderId { get; set; }

        [JsonProperty("formUrl")]
        public string FormUrl { get; set; }

        /// <summary>
        /// ErrorCode is not nullable, so a response without errorCode reads as 0.
        /// </summary>
        [JsonProperty("errorCode")]
        public int ErrorCode { get; set; }

        [JsonProperty("errorMessage")]
        public string ErrorMessage { get; set; }
    }
}
