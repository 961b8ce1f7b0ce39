/*
 * Json.NET target holding only prkId, the id returned for a new parking session.
 */
namespace Cyvito.ApiModel.Client.Parking
{
    using Newtonsoft.Json;

    public class AddParkingResponse
    {
        [JsonProperty("prkId")]
        public int PrkId { get; set; }
    }
}
