/*
 * Json.NET target for one payment method: id, name, type, description, picture and its extensions,
 * plus an msCode number and an msNameSys string.
 */
namespace Cyvito.ApiModel.Client
{
    using Newtonsoft.Json;

    public class PaymentMethodsResponse
    {
        /// <summary>
        /// PaymentMethodId is a string, not an int, so ids are kept exactly as sent.
        /// </summary>
        [JsonProperty("paymentMethodId")]
        public string PaymentMethodId { get; set; }

        [JsonProperty("paymentName")]
        public string PaymentName { get; set; }

        [JsonProperty("paymentType")]
        public int PaymentType { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("picture")]
        public string Picture { get; set; }

        [JsonProperty("pictureExtensions")]
        public string PictureExtensions { get; set; }

        /// <summary>
        /// MsCode is a plain int, so a missing msCode reads as 0.
        /// </summary>
        [JsonProperty("msCode")]
        public int MsCode { get; set; }

        [JsonProperty("msNameSys")]
        public string MsNameSys { get; set; }
    }
}
