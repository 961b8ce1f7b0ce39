/*
 * Payment request whose top-level properties use the serializer's default names. The nested
 * parameters object maps three of its values to the keys ap_data, ap_method and ap_tran.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class DoPaymentRequest
    {
        public int Amount { get; set; }

        public string PaymentMethod { get; set; }

        public int AppType { get; set; }

        public string ClientTime { get; set; }

        public int ClientTz { get; set; }

        public DoPaymentRequestAdditionalParameters AdditionalParameters { get; set; }

        public class DoPaymentRequestAdditionalParameters
        {
            public string PhoneNumber { get; set; }

            [JsonProperty("ap_data")]
            public string PaymentData { get; set; }

            /// <summary>
            /// This is separate from the outer PaymentMethod; this one travels inside the nested
            /// object under ap_method.
            /// </summary>
            [JsonProperty("ap_method")]
            public string PaymentMethod { get; set; }

            [JsonProperty("ap_tran")]
            public string TransactionIdentifier { get; set; }
        }
    }
}
