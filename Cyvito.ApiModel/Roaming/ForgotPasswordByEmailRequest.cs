/*
 * Request with email and password, both under lowercase JSON keys.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Roaming
{
    public class ForgotPasswordByEmailRequest
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }
    }
}
