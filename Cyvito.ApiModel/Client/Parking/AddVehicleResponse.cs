/*
 * Response for an added vehicle. It has the same vehType and regNum shape as the request.
 */
namespace Cyvito.ApiModel.Client.Parking
{
    using Newtonsoft.Json;

    public class AddVehicleResponse
    {
        [JsonProperty("vehType")]
        public int VehType { get; set; }

        [JsonProperty("regNum")]
        public string RegNum { get; set; }
    }
}
