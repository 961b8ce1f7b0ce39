/*
 * Maps one JSON record onto properties and adds VehStr, a computed label.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client.Parking
{
    public class ListVehicleResponse
    {
        [JsonProperty("vehId")]
        public int VehId { get; set; }
        [JsonProperty("vehType")]
        public int VehType { get; set; }
        [JsonProperty("vehTypeName")]
        public string VehTypeName { get; set; }
        [JsonProperty("regNum")]
        public string RegNum { get; set; }
        /// <summary>
        /// Concatenation turns null into empty text, so RegNum "AB1" with no type name gives "AB1
        /// ()".
        /// </summary>
        public string VehStr => RegNum + " (" + VehTypeName + ")";
    }
}
