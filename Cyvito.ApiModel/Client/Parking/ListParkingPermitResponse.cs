/*
 * Holds one permit record read from JSON by Newtonsoft.Json, with each JsonProperty name tying a
 * wire field to a property. Next to the raw values sit computed Str properties that format the
 * dates and join the arrays for display. They have no JsonProperty, but Newtonsoft writes public
 * getters by default, so they appear under their own names when serialized.
 */
using Newtonsoft.Json;
using System;

namespace Cyvito.ApiModel.Client.Parking
{
    public class ListParkingPermitResponse
    {
        [JsonProperty("permId")]
        public int PermId { get; set; }
        [JsonProperty("srvId")]
        public int SrvId { get; set; }
        [JsonProperty("srvName")]
        public string SrvName { get; set; }
        [JsonProperty("vehId")]
        public int VehId { get; set; }
        [JsonProperty("regNum")]
        public string RegNum { get; set; }
        [JsonProperty("prkPermitType")]
        public int PrkPermitType { get; set; }
        [JsonProperty("permitTypeName")]
        public string PermitTypeName { get; set; }

        [JsonProperty("dateFrom")]
        public DateTime DateFrom { get; set; }
        /// <summary>
        /// The g format gives short date and short time in the current culture, so the text changes
        /// with thread culture and drops seconds.
        /// </summary>
        public string DateFromStr => string.Format("{0:g}", DateFrom);

        [JsonProperty("dateTo")]
        public DateTime DateTo { get; set; }
        public string DateToStr => string.Format("{0:g}", DateTo);

        [JsonProperty("zoneNameArr")]
        public string[] ZoneNameArr { get; set; }
        /// <summary>
        /// A null array gives an empty string instead of throwing; ["A","B"] gives "A, B".
        /// </summary>
        public string ZoneNameArrStr => string.Join(", ", ZoneNameArr ?? new string[0]);

        [JsonProperty("parkCodeArr")]
        public string[] ParkCodeArr { get; set; }
        public string ParkCodeArrStr => string.Join(", ", ParkCodeArr ?? new string[0]);
    }
}
