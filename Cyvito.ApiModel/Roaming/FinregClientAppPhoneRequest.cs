/*
 * Request sending a phone and a code under lowercase JSON keys.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Roaming
{
    public class FinregClientAppPhoneRequest
    {
        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }
    }
}
