using Newtonsoft.Json;
using System;

namespace Cyvito.Models {
    /// <summary>
    /// Class to cerate http log messages
    /// </summary>
    public class HttpLogMessage {
        /// <summary>
        /// const Request
        /// </summary>
        public const string CONST_REQUEST = "Request";
        /// <summary>
        /// const Response
        /// </summary>
        public const string CONST_RESPONSE = "Response";
        /// <summary>
        /// const Start
        /// </summary>
        public const string CONST_START = "Start";
        /// <summary>
        /// const Start str
        /// </summary>
        public const string CONST_STARTSTR = "========" + CONST_START + "==========";
        /// <summary>
        /// const End
        /// </summary>
        public const string CONST_END = "End";
        /// <summary>
        /// const End str
        /// </summary>
        public const string CONST_ENDSTR = "==========" + CONST_END + "==========";

        /// <summary>
        /// These lower-case JSON names are the shape of the entries serialised into
        /// App.Settings.HttpLogMessages.
        /// </summary>
        [JsonProperty("date")]
        public DateTime Date { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Holds "Start" or "End" for section markers; otherwise it holds one logged line.
        /// </summary>
        [JsonProperty("msg")]
        public string Msg { get; set; }

        /// <summary>
        /// HttpLoggingHandler sets this only on the response status line and leaves it 0 everywhere
        /// else.
        /// </summary>
        [JsonProperty("statusCode")]
        public int StatusCode { get; set; }
    }
}
