/*
 * Json.NET target for the client's personal data: contact details, region, privilege category,
 * names, social card number, photo and identity document fields.
 */
namespace Cyvito.ApiModel.Client
{
    using System;

    using Newtonsoft.Json;

    public class PersDataResponse
    {
        [JsonProperty("phone")]
        public string Phone { get; set; }

        /// <summary>
        /// The key is regionID with a capital ID. Reading ignores case, but writing emits regionID
        /// exactly.
        /// </summary>
        [JsonProperty("regionID")]
        public int RegionId { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        /// <summary>
        /// PrivCateg and DocType are nullable, so a missing value reads as null and not 0.
        /// </summary>
        [JsonProperty("privCateg")]
        public int? PrivCateg { get; set; }

        [JsonProperty("surname")]
        public string Surname { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("socCardNum")]
        public string SocCardNum { get; set; }

        /// <summary>
        /// Photo is a byte[], which Json.NET reads from a base64 string.
        /// </summary>
        [JsonProperty("photo")]
        public byte[] Photo { get; set; }

        [JsonProperty("photoChange")]
        public int PhotoChange { get; set; }

        [JsonProperty("docType")]
        public int? DocType { get; set; }

        [JsonProperty("docNum")]
        public string DocNum { get; set; }

        [JsonProperty("docSer")]
        public string DocSer { get; set; }

        /// <summary>
        /// DocValidTo is read from validTo, the same key SetClientPrivRequest sends for its
        /// ValidTo.
        /// </summary>
        [JsonProperty("validTo")]
        public DateTime? DocValidTo { get; set; }
    }
}
