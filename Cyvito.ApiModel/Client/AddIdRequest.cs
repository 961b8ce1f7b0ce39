/*
 * Pairs a request of seven values with a response that holds one MediumId. Several C# names differ
 * from their JSON keys: Number maps to mediumN, ExpiryDate to mediumDate and Series to medser.
 * Search by the key, not the property name, when tracing the JSON.
 */
using System;
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class AddIdRequest
    {
        [JsonProperty("mediumType")]
        public int MediumType { get; set; }

        [JsonProperty("mediumN")]
        public string Number { get; set; }

        [JsonProperty("mediumDate")]
        public DateTime? ExpiryDate { get; set; }

        [JsonProperty("medser")]
        public string Series { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("checkCode")]
        public string CheckCode { get; set; }

        [JsonProperty("dependant")]
        public int Dependant { get; set; }
    }

    public class AddIdResponse
    {
        public int MediumId { get; set; }
    }
}
