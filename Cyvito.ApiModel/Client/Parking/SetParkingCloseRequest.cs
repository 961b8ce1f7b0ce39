/*
 * JSON body holding just prkId, the one value this request sends.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client.Parking
{
    public class SetParkingCloseRequest
    {
        [JsonProperty("prkId")]
        public int PrkId { get; set; }
    }
}
