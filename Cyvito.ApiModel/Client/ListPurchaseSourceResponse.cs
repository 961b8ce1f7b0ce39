/*
 * Json.NET target for one purchase source: an int id and type, a display name and a url string,
 * each bound to its camelCase key.
 */
namespace Cyvito.ApiModel.Client
{
    using Newtonsoft.Json;

    public class ListPurchaseSourceResponse
    {
        [JsonProperty("srcId")]
        public int SrcId { get; set; }

        [JsonProperty("srcName")]
        public string SrcName { get; set; }

        /// <summary>
        /// SrcType is a plain int, so a response without srcType leaves it at 0.
        /// </summary>
        [JsonProperty("srcType")]
        public int SrcType { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
