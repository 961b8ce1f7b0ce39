/*
 * Request with an integer regId and an appId string, the latter in camel case.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Roaming
{
    public class CheckLoginAppRequest
    {
        [JsonProperty("regId")]
        public int RegId { get; set; }

        [JsonProperty("appId")]
        public string AppId { get; set; }
    }
}
