/*
 * Json.NET target for one medium entry: id, type code, name, displayed number and user name. It
 * uses the same keys Medium binds for these five fields.
 */
namespace Cyvito.ApiModel.Client
{
    using Newtonsoft.Json;

    public class ListTicketAvlIdResponse
    {
        [JsonProperty("mediumId")]
        public int MediumId { get; set; }

        [JsonProperty("mediumType")]
        public int MediumType { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// MediumN is a string, so the number is kept exactly as the text sent, with no numeric
        /// parsing.
        /// </summary>
        [JsonProperty("mediumN")]
        public string MediumN { get; set; }

        [JsonProperty("userName")]
        public string UserName { get; set; }
    }
}
