/*
 * Response with one string read from the JSON key formUrl.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class LinkCardResponse
    {
        [JsonProperty("formUrl")]
        public string FormUrl { get; set; }
    }
}
