/*
 * Response with one string Id and no JsonProperty, so its naming follows serializer settings.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class ApVersionGetResponse
    {
        public string Id { get; set; }
    }
}
