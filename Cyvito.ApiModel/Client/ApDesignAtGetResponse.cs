/*
 * Response with atFile bytes, carried as a base64 string in JSON.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class ApDesignAtGetResponse
    {
        [JsonProperty("atFile")]
        public byte[] AtFile { get; set; }
    }
}
