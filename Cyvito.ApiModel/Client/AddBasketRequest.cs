/*
 * Request body with a basketId, an array of items, two groups of srcId, payId and amount, and an
 * optional cpnNo with discAmount. Every property carries a JsonProperty key, so renaming a C#
 * member leaves the JSON as it is.
 */
using System;
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class AddBasketRequest
    {
        [JsonProperty("appType")]
        public int AppType { get; set; }

        [JsonProperty("basketId")]
        public string BasketId { get; set; }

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

            /// <summary>
            /// Nullable, so an item may leave its date unset; this DateTime is why the file imports
            /// System.
            /// </summary>
            [JsonProperty("fromDate")]
            public DateTime? FromDate { get; set; }
        }

        [JsonProperty("basketItems")]
        public Basketitem[] BasketItems { get; set; }

        /// <summary>
        /// The second group mirrors this one; all six values are nullable, so either group can stay
        /// unset.
        /// </summary>
        [JsonProperty("srcId1")]
        public int? SrcId1 { get; set; }

        [JsonProperty("payId1")]
        public int? PayId1 { get; set; }

        [JsonProperty("amount1")]
        public decimal? Amount1 { get; set; }

        [JsonProperty("srcId2")]
        public int? SrcId2 { get; set; }

        [JsonProperty("payId2")]
        public int? PayId2 { get; set; }

        [JsonProperty("amount2")]
        public decimal? Amount2 { get; set; }

        [JsonProperty("cpnNo")]
        public string CpnNo { get; set; }

        [JsonProperty("discAmount")]
        public decimal? DiscAmount { get; set; }
    }
}
