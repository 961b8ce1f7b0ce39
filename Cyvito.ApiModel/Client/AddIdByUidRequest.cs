/*
 * Pairs a request made of mediumType, a mediumUidHex string, mediumName, checkCode and dependant
 * with a response that holds a MediumId.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class AddIdByUidRequest
    {
        [JsonProperty("mediumType")]
        public int MediumType { get; set; }

        [JsonProperty("mediumUidHex")]
        public string MediumUidHex { get; set; }

        [JsonProperty("mediumName")]
        public string MediumName { get; set; }

        [JsonProperty("checkCode")]
        public string CheckCode { get; set; }

        [JsonProperty("dependant")]
        public int Dependant { get; set; }
    }

    /// <summary>
    /// MediumId has no JsonProperty attribute, so its key follows the serializer's naming settings.
    /// </summary>
    public class AddIdByUidResponse
    {
        public int MediumId { get; set; }
    }
}
