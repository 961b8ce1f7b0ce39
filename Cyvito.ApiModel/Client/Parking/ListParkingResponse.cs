/*
 * Maps one parking entry from JSON onto plain settable properties, each wire name given by
 * JsonProperty. No property has logic or checks. A field missing from the JSON keeps its default:
 * zero for the ints, null for the strings, and DateTime.MinValue for the dates.
 */
using Newtonsoft.Json;
using System;

namespace Cyvito.ApiModel.Client.Parking
{
    public class ListParkingResponse
    {
        /// <summary>
        /// Id of the Parking
        /// </summary>
        [JsonProperty("prkId")]
        public int PrkId { get; set; }

        /// <summary>
        /// Date and time of beginning
        /// </summary>
        [JsonProperty("startDate")]
        public DateTime StartDate { get; set; }

        /// <summary>
        /// Date and time of the end.
        /// ISO format => 2017-01-02T14:00:00+06:00
        /// </summary>
        [JsonProperty("endDate")]
        public DateTime EndDate { get; set; }

        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("vehId")]
        public int VehId { get; set; }

        [JsonProperty("vehTypeName")]
        public string VehTypeName { get; set; }

        [JsonProperty("regNum")]
        public string RegNum { get; set; }

        [JsonProperty("parId")]
        public int ParId { get; set; }
        [JsonProperty("parkCode")]
        public string ParkCode { get; set; }
        [JsonProperty("przId")]
        public int PrzId { get; set; }
        [JsonProperty("przName")]
        public string PrzName { get; set; }

        /// <summary>
        /// Kept as an int rather than a bool, and read exactly as sent; nothing here links it to
        /// Status or SecLeft.
        /// </summary>
        [JsonProperty("isFinished")]
        public int IsFinished { get; set; }
        [JsonProperty("secLeft")]
        public int SecLeft { get; set; }
    }
}
