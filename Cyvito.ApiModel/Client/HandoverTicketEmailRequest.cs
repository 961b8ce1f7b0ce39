/*
 * Request sending an integer under the key tktId and a string under email.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class HandoverTicketEmailRequest
    {
        [JsonProperty("tktId")]
        public int TktId { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }
    }
}
