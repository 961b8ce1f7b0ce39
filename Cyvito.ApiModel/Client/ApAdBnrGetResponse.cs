/*
 * Response with bnrFile bytes, carried as a base64 string in JSON, and a bnrUrl string.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class ApAdBnrGetResponse
    {
        [JsonProperty("bnrFile")]
        public byte[] BnrFile { get; set; }

        [JsonProperty("bnrUrl")]
        public string BnrUrl { get; set; }
    }
}
