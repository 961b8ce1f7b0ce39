/*
 * One history record read from JSON. It mixes the snake-case keys op_time and op_type with
 * camel-case ones. hasTicket, isDeferred, refundAvailable and receiptAvl are int rather than bool,
 * and feedbackStatus is a short, so compare these to numbers.
 */
using System;
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class History
    {
        [JsonProperty("op_time")]
        public DateTime Op_time { get; set; }

        /// <summary>
        /// Arrives alongside op_time with a separate offset in minutes; nothing here derives one of
        /// them from the others.
        /// </summary>
        [JsonProperty("operationLocalTime")]
        public DateTime OperationLocalTime { get; set; }

        [JsonProperty("operationOffsetMinutes")]
        public int OperationOffsetMinutes { get; set; }

        [JsonProperty("op_type")]
        public int Op_type { get; set; }

        [JsonProperty("desc")]
        public string Desc { get; set; }

        [JsonProperty("amount")]
        public decimal Amount { get; set; }

        [JsonProperty("receiptLink")]
        public string ReceiptLink { get; set; }

        [JsonProperty("trnId")]
        public int TrnId { get; set; }

        [JsonProperty("hasTicket")]
        public int HasTicket { get; set; }

        [JsonProperty("feedbackStatus")]
        public short FeedbackStatus { get; set; }

        [JsonProperty("isDeferred")]
        public int IsDeferred { get; set; }

        [JsonProperty("refundAvailable")]
        public int RefundAvailable { get; set; }

        /// <summary>
        /// UrlType and BskId are the only nullable numeric members, so a missing or null key leaves
        /// them null, while a JSON null for the plain int members makes Newtonsoft.Json throw.
        /// </summary>
        [JsonProperty("urlType")]
        public int? UrlType { get; set; }

        [JsonProperty("bskId")]
        public int? BskId { get; set; }

        [JsonProperty("receiptAvl")]
        public int ReceiptAvl { get; set; }
    }
}
