/*
 * Json.NET target for one service ticket entry: id, zoning, fixed-place flag, name, sort order,
 * class and one or more picture codes.
 */
namespace Cyvito.ApiModel.Client
{
    using Newtonsoft.Json;

    public class ListServiceTicketsResponse
    {
        [JsonProperty("srvId")]
        public int SrvId { get; set; }

        /// <summary>
        /// IsZoned is read as a string, unlike the int UseFixedPlace beside it, so its text is
        /// passed through unparsed.
        /// </summary>
        [JsonProperty("isZoned")]
        public string IsZoned { get; set; }

        [JsonProperty("useFixedPlace")]
        public int UseFixedPlace { get; set; }

        [JsonProperty("srvName")]
        public string SrvName { get; set; }

        [JsonProperty("sortOrder")]
        public int SortOrder { get; set; }

        [JsonProperty("pictureCode")]
        public string PictureCode { get; set; }

        [JsonProperty("srvClass")]
        public int SrvClass { get; set; }

        /// <summary>
        /// PictureCodes is an array that sits alongside the single PictureCode. It stays null when
        /// the key is absent.
        /// </summary>
        [JsonProperty("pictureCodes")]
        public string[] PictureCodes { get; set; }
    }
}
