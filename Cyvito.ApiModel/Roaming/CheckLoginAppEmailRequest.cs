/*
 * Request with email, password and appid strings; the key appid is all lowercase, unlike appId in
 * CheckLoginAppRequest.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Roaming
{
    public class CheckLoginAppEmailRequest
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("appid")]
        public string Appid { get; set; }
    }
}
