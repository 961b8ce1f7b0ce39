/*
 * Response with two integers, edId and elType, a string edType, and edData bytes carried as a
 * base64 string.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class ApDataGetResponse
    {
        [JsonProperty("edId")]
        public int EdId { get; set; }

        [JsonProperty("elType")]
        public int ElType { get; set; }

        [JsonProperty("edData")]
        public byte[] EdData { get; set; }

        [JsonProperty("edType")]
        public string EdType { get; set; }
    }
}
