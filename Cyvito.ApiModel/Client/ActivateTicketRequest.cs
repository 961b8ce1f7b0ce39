/*
 * Holds three values that Newtonsoft.Json writes and reads under the keys mediumId, tktId and
 * clientUse.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class ActivateTicketRequest
    {
        [JsonProperty("mediumId")]
        public int MediumId { get; set; }

        [JsonProperty("tktId")]
        public int TktId { get; set; }

        [JsonProperty("clientUse")]
        public bool ClientUse { get; set; }
    }
}
