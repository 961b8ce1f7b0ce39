/*
 * One entry with bsId and bsName; externalId is typed object, so it accepts any JSON value.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class ListClientBsResponse
    {
        [JsonProperty("bsId")]
        public int BsId { get; set; }

        [JsonProperty("bsName")]
        public string BsName { get; set; }

        [JsonProperty("externalId")]
        public object ExternalId { get; set; }
    }
}
