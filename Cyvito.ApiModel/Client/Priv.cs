/*
 * Json.NET target for one privilege: its id, name, identification type, confirmation type and a
 * confApi string.
 */
namespace Cyvito.ApiModel.Client
{
    using Newtonsoft.Json;

    public class Priv
    {
        [JsonProperty("priv_id")]
        public int Priv_id { get; set; }

        [JsonProperty("priv_name")]
        public string Priv_name { get; set; }

        /// <summary>
        /// IdentType and ConfType use their own types, so how their JSON values convert depends on
        /// those types.
        /// </summary>
        [JsonProperty("identType")]
        public IdentType IdentType { get; set; }

        [JsonProperty("confType")]
        public ConfType ConfType { get; set; }

        [JsonProperty("confApi")]
        public string ConfApi { get; set; }
    }
}
