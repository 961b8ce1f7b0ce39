/*
 * Request with an integer under tktId and a string under mobnum, the same shape as
 * HandoverTicketEmailRequest.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class HandoverTicketRequest
    {
        [JsonProperty("tktId")]
        public int TktId { get; set; }

        [JsonProperty("mobnum")]
        public string Mobnum { get; set; }
    }
}
