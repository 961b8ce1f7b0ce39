/*
 * Request body that pairs a ticket id with a medium id.
 */
namespace Cyvito.ApiModel.Client
{
    using Newtonsoft.Json;

    public class SetTicketIdRequest
    {
        [JsonProperty("tktId")]
        public int TktId { get; set; }

        [JsonProperty("mediumId")]
        public int MediumId { get; set; }
    }
}
