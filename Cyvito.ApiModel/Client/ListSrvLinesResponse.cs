/*
 * Json.NET target for one line entry: the pgId number and the line name.
 */
namespace Cyvito.ApiModel.Client
{
    using Newtonsoft.Json;

    public class ListSrvLinesResponse
    {
        [JsonProperty("pgId")]
        public int PgId { get; set; }

        [JsonProperty("lineName")]
        public string LineName { get; set; }
    }
}
