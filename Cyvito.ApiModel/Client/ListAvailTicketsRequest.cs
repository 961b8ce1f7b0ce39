/*
 * Request with a required srvId and nullable stopFrom and stopTo, so either stop may be left
 * unset.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class ListAvailTicketsRequest
    {
        [JsonProperty("srvId")]
        public int SrvId { get; set; }

        [JsonProperty("stopFrom")]
        public int? StopFrom { get; set; }

        [JsonProperty("stopTo")]
        public int? StopTo { get; set; }
    }
}
