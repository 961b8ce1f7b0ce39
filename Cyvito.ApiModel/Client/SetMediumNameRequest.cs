/*
 * Request body that renames the medium identified by mediumId.
 */
namespace Cyvito.ApiModel.Client
{
    using Newtonsoft.Json;

    public class SetMediumNameRequest
    {
        [JsonProperty("mediumId")]
        public int MediumId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
