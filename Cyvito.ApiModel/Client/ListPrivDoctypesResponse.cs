/*
 * One entry pairing an integer privId with an integer docType and its doctypeName string.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class ListPrivDoctypesResponse
    {
        [JsonProperty("privId")]
        public int PrivId { get; set; }

        [JsonProperty("docType")]
        public int DocType { get; set; }

        [JsonProperty("doctypeName")]
        public string DoctypeName { get; set; }
    }
}
