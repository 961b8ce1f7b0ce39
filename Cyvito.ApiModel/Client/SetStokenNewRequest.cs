/*
 * Request body that sends a user name under the userName key.
 */
namespace Cyvito.ApiModel.Client
{
    using Newtonsoft.Json;

    public class SetStokenNewRequest
    {
        [JsonProperty("userName")]
        public string UserName { get; set; }
    }
}
