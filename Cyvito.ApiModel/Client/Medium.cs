/*
 * Json.NET target for a medium record, holding its identity, display name, privilege, document
 * details and block state. It binds server keys such as mediumN and priv_change onto clearer
 * property names. MediumWithPrice inherits these bindings, so changing a key here changes both
 * classes.
 */
namespace Cyvito.ApiModel.Client
{
    using System;

    using Newtonsoft.Json;

    public class Medium
    {
        [JsonProperty(PropertyName = "mediumId")]
        public int Id { get; set; }

        /// <summary>
        /// TypeId holds the mediumType int and can be compared with the MediumType constants.
        /// </summary>
        [JsonProperty(PropertyName = "mediumType")]
        public int TypeId { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "mediumN")]
        public string DisplayNumber { get; set; }

        [JsonProperty(PropertyName = "userName")]
        public string UserName { get; set; }

        [JsonProperty(PropertyName = "privilegeId")]
        public int PrivilegeId { get; set; }

        [JsonProperty(PropertyName = "privilegeName")]
        public string PrivilegeName { get; set; }

        [JsonProperty(PropertyName = "priv_change")]
        public int PrivChange { get; set; }

        /// <summary>
        /// Json.NET reads a byte[] from a base64 string, so mediumSid must arrive base64-encoded.
        /// </summary>
        [JsonProperty(PropertyName = "mediumSid")]
        public byte[] MediumSid { get; set; }

        [JsonProperty(PropertyName = "dependant")]
        public int Dependant { get; set; }

        /// <summary>
        /// DocType and ValidTo are nullable. DocNum and DocSer are strings that may be null.
        /// </summary>
        [JsonProperty(PropertyName = "docType")]
        public int? DocType { get; set; }

        [JsonProperty(PropertyName = "docNum")]
        public string DocNum { get; set; }

        [JsonProperty(PropertyName = "docSer")]
        public string DocSer { get; set; }

        [JsonProperty("validTo")]
        public DateTime? ValidTo { get; set; }

        [JsonProperty(PropertyName = "isBlocked")]
        public int IsBlocked { get; set; }
    }
}
