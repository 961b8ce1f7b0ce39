/*
 * Request body that sets a client privilege, with optional identity document type, series, number
 * and expiry.
 */
namespace Cyvito.ApiModel.Client
{
    using System;

    using Newtonsoft.Json;

    public class SetClientPrivRequest
    {
        [JsonProperty("privId")]
        public int PrivId { get; set; }

        /// <summary>
        /// With default Json.NET settings, a null DocType or ValidTo is still written, as an
        /// explicit null value.
        /// </summary>
        [JsonProperty("docType")]
        public int? DocType { get; set; }

        [JsonProperty("docSer")]
        public string DocSer { get; set; }

        [JsonProperty("docNum")]
        public string DocNum { get; set; }

        [JsonProperty("validTo")]
        public DateTime? ValidTo { get; set; }
    }
}
