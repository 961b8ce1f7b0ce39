/*
 * Request body that links a bsId number to an external id string.
 */
namespace Cyvito.ApiModel.Client
{
    using Newtonsoft.Json;

    public class SetBsIdRequest
    {
        [JsonProperty("bsId")]
        public int BsId { get; set; }

        [JsonProperty("externalId")]
        public string ExternalId { get; set; }
    }
}
