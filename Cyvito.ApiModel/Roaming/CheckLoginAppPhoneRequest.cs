/*
 * Same shape as the email variant but with mobnum, and again with the lowercase key appid.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Roaming
{
    public class CheckLoginAppPhoneRequest
    {
        [JsonProperty("mobnum")]
        public string Mobnum { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("appid")]
        public string Appid { get; set; }
    }
}
