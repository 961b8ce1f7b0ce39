/*
 * One basket line read from JSON, with a display string built from its price and currency.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class ListBasketItemResponse
    {
        [JsonProperty("trfId")]
        public int TrfId { get; set; }

        [JsonProperty("trfName")]
        public string TrfName { get; set; }

        [JsonProperty("cnt")]
        public int Cnt { get; set; }

        [JsonProperty("stopFromName")]
        public string StopFromName { get; set; }

        [JsonProperty("stopToName")]
        public string StopToName { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("price")]
        public double? Price { get; set; }

        /// <summary>
        /// This property is not serialized. A null or non-positive Price yields an empty string,
        /// while 120.5 with Currency RUB yields 120.5 RUB, with the decimal mark set by the current
        /// culture.
        /// </summary>
        [JsonIgnore]
        public string PriceStr => Price > 0 ? $"{Price} {Currency}" : "";
    }
}
