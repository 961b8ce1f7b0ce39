/*
 * Request body pairing a basketId and an array of items with two payment slots, each slot made of
 * payType, amount and paytypeId. Every property carries a JsonProperty key, so renaming a C#
 * member does not change the JSON. All six payment values are nullable, so either slot can stay
 * unset.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class AddBasketPurchaseRequest
    {
        [JsonProperty("appType")]
        public int AppType { get; set; }

        [JsonProperty("basketId")]
        public string BasketId { get; set; }

        /// <summary>
        /// A separate type from the Basketitem nested in AddBasketRequest, which has an extra
        /// nullable fromDate.
        /// </summary>
        public class Basketitem
        {
            [JsonProperty("trfId")]
            public int TrfId { get; set; }

            [JsonProperty("cnt")]
            public int Cnt { get; set; }

            [JsonProperty("stopFrom")]
            public int StopFrom { get; set; }

            [JsonProperty("stopTo")]
            public int StopTo { get; set; }
        }

        [JsonProperty("basketItems")]
        public Basketitem[] BasketItems { get; set; }

        [JsonProperty("payType1")]
        public int? PayType1 { get; set; }

        [JsonProperty("amount1")]
        public decimal? Amount1 { get; set; }

        [JsonProperty("paytypeId1")]
        public int? PaytypeId1 { get; set; }

        [JsonProperty("payType2")]
        public int? PayType2 { get; set; }

        [JsonProperty("amount2")]
        public decimal? Amount2 { get; set; }

        [JsonProperty("paytypeId2")]
        public int? PaytypeId2 { get; set; }
    }
}
