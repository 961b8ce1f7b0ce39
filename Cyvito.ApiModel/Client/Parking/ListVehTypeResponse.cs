/*
 * Pairs a VehType number with its VehTypeName text, both read from JSON.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client.Parking
{
    public class ListVehTypeResponse
    {
        [JsonProperty("vehType")]
        public int VehType { get; set; }
        [JsonProperty("vehTypeName")]
        public string VehTypeName { get; set; }
    }
}
