/*
 * Response holding a single string under the JSON key id.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class ApDesignGetResponse
    {
        [JsonProperty("id")]
        public string Id { get; set; }
    }
}
