/*
 * Json.NET target for one route entry: the sdId number and its name.
 */
namespace Cyvito.ApiModel.Client
{
    using Newtonsoft.Json;

    public class ListTicketRoutesResponse
    {
        [JsonProperty("sdId")]
        public int SdId { get; set; }

        [JsonProperty("sdName")]
        public string SdName { get; set; }
    }
}
