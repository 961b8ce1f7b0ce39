/*
 * Response with one string read from the JSON key id.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class ApAdGetResponse
    {
        [JsonProperty("id")]
        public string Id { get; set; }
    }
}
