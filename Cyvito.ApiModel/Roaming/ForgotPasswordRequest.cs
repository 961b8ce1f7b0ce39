/*
 * Request with a password and a phone number sent under the key phoneNumber.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Roaming
{
    public class ForgotPasswordRequest
    {
        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }
    }
}
