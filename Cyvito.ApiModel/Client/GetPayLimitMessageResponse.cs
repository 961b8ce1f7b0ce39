/*
 * Response with one PayLimit string and no JsonProperty attributes.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class GetPayLimitMessageResponse
    {
        public string PayLimit { get; set; }
    }
}
