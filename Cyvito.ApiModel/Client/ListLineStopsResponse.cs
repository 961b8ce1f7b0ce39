/*
 * One stop with an integer plId and a stopName string.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class ListLineStopsResponse
    {
        [JsonProperty("plId")]
        public int PlId { get; set; }

        [JsonProperty("stopName")]
        public string StopName { get; set; }
    }
}
