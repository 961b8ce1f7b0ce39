/*
 * Json.NET target for one stop, binding stpId, stName and lvl onto the three properties.
 */
namespace Cyvito.ApiModel.Client
{
    using Newtonsoft.Json;

    public class ListSdStopsResponse
    {
        [JsonProperty("stpId")]
        public int StpId { get; set; }

        [JsonProperty("stName")]
        public string StName { get; set; }

        /// <summary>
        /// Lvl is kept as a raw int, and no range is checked here.
        /// </summary>
        [JsonProperty("lvl")]
        public int Lvl { get; set; }
    }
}
