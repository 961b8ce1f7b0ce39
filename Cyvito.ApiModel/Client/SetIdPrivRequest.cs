/*
 * Request body that sets a privilege on one medium, with a clientUse flag and optional document
 * details.
 */
namespace Cyvito.ApiModel.Client
{
    using System;

    using Newtonsoft.Json;

    public class SetIdPrivRequest
    {
        [JsonProperty("mediumId")]
        public int MediumId { get; set; }

        [JsonProperty("privId")]
        public int PrivId { get; set; }

        /// <summary>
        /// ClientUse is a bool, so it is written as JSON true or false, unlike the int flags
        /// elsewhere in this namespace.
        /// </summary>
        [JsonProperty("clientUse")]
        public bool ClientUse { get; set; }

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
