/*
 * Result with two booleans read from the JSON keys linkedCardAvl and autoPayAvl.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class GetPsFlagsResult
    {
        [JsonProperty("linkedCardAvl")]
        public bool LinkedCardAvl { get; set; }

        [JsonProperty("autoPayAvl")]
        public bool AutoPayAvl { get; set; }
    }
}
