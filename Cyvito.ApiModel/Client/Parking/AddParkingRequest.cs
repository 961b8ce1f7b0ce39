/*
 * Request body for starting a parking session: the vehicle id, the parking code and a duration.
 */
namespace Cyvito.ApiModel.Client.Parking
{
    using Newtonsoft.Json;

    public class AddParkingRequest
    {
        [JsonProperty("vehId")]
        public int VehId { get; set; }

        [JsonProperty("parkCode")]
        public string ParkCode { get; set; }

        /// <summary>
        /// Duration is a plain int, and no range or unit is checked here.
        /// </summary>
        [JsonProperty("duration")]
        public int Duration { get; set; }
    }
}
