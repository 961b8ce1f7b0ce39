/*
 * Request body for adding a vehicle, made of its type code and registration number.
 */
namespace Cyvito.ApiModel.Client.Parking
{
    using Newtonsoft.Json;

    public class AddVehicleRequest
    {
        [JsonProperty("vehType")]
        public int VehType { get; set; }

        [JsonProperty("regNum")]
        public string RegNum { get; set; }
    }
}
