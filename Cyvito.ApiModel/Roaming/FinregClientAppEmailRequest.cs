/*
 * Request sending an email and a code under lowercase JSON keys.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Roaming
{
    public class FinregClientAppEmailRequest
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }
    }
}
