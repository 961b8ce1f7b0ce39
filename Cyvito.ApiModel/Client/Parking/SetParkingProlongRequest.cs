/*
 * Serializes to a JSON object of two integers, named exactly prkId and duration.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client.Parking
{
    public class SetParkingProlongRequest
    {
        [JsonProperty("prkId")]
        public int PrkId { get; set; }
        /// <summary>
        /// Длительность платной парковки
        /// </summary>
        [JsonProperty("duration")]
        public int Duration { get; set; }
    }
}
