/*
 * Json.NET target for one pushed message: its id, its text and the time it was sent.
 */
namespace Cyvito.ApiModel.Client
{
    using System;

    using Newtonsoft.Json;

    public class ListPushHistoryResponse
    {
        [JsonProperty("msgId")]
        public int MsgId { get; set; }

        [JsonProperty("msgText")]
        public string MsgText { get; set; }

        /// <summary>
        /// SendTime is not nullable, so a missing sendTime leaves DateTime.MinValue.
        /// </summary>
        [JsonProperty("sendTime")]
        public DateTime SendTime { get; set; }
    }
}
