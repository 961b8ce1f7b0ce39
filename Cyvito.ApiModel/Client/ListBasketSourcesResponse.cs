/*
 * One line with trnId, an integer srcType, a descr string and an amount held as double rather than
 * decimal.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class ListBasketSourcesResponse
    {
        [JsonProperty("trnId")]
        public int TrnId { get; set; }

        [JsonProperty("srcType")]
        public int SrcType { get; set; }

        [JsonProperty("descr")]
        public string Descr { get; set; }

        [JsonProperty("amount")]
        public double Amount { get; set; }
    }
}
