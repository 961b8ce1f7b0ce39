/*
 * Json.NET target for one ticket as a whole: owner ids, name, stops, line, price, validity window,
 * status flags and picture ids. Values that may be missing are mostly nullable, while the Is* and
 * TransferAvl flags are plain ints that default to 0. ShallowCopy lets a caller make a changed
 * copy without touching the original.
 */
namespace Cyvito.ApiModel.Client
{
    using System;

    using Newtonsoft.Json;

    public class ListTicketTotalResponse
    {
        [JsonProperty("tktId")]
        public int TktId { get; set; }

        [JsonProperty("clientId")]
        public int? ClientId { get; set; }

        [JsonProperty("mediumId")]
        public int? MediumId { get; set; }

        [JsonProperty("isActivated")]
        public int IsActivated { get; set; }

        [JsonProperty("tktName")]
        public string TktName { get; set; }

        [JsonProperty("restPass")]
        public int? RestPass { get; set; }

        /// <summary>
        /// StopFrom and StopTo are nullable ids, and their names come in the separate StopFromName
        /// and StopToName strings. Nothing here keeps an id and its name in step.
        /// </summary>
        [JsonProperty("stopFrom")]
        public int? StopFrom { get; set; }

        [JsonProperty("stopFromName")]
        public string StopFromName { get; set; }

        [JsonProperty("stopTo")]
        public int? StopTo { get; set; }

        [JsonProperty("stopToName")]
        public string StopToName { get; set; }

        [JsonProperty("lineName")]
        public string LineName { get; set; }

        [JsonProperty("price")]
        public decimal? Price { get; set; }

        /// <summary>
        /// ValidFrom and ValidTo are nullable, so a ticket without a window reads as null rather
        /// than DateTime.MinValue.
        /// </summary>
        [JsonProperty("validFrom")]
        public DateTime? ValidFrom { get; set; }

        [JsonProperty("validTo")]
        public DateTime? ValidTo { get; set; }

        [JsonProperty("trfDescr")]
        public string TrfDescr { get; set; }

        [JsonProperty("transferAvl")]
        public int TransferAvl { get; set; }

        [JsonProperty("isExpired")]
        public int IsExpired { get; set; }

        [JsonProperty("isTrip")]
        public int IsTrip { get; set; }

        /// <summary>
        /// ValidTimeLeft is a plain int, so a missing key yields 0, the same as a real 0.
        /// </summary>
        [JsonProperty("validTimeLeft")]
        public int ValidTimeLeft { get; set; }

        [JsonProperty("listEdId")]
        public int? ListEdId { get; set; }

        [JsonProperty("animatedEdId")]
        public int? AnimatedEdId { get; set; }

        [JsonProperty("srvClass")]
        public int SrvClass { get; set; }

        [JsonProperty("passLimit")]
        public int? PassLimit { get; set; }

        [JsonProperty("logoEdId")]
        public int? LogoEdId { get; set; }

        /// <summary>
        /// MemberwiseClone copies every property value. All members are value types, nullables or
        /// immutable strings, so the copy is fully independent. For example, setting Price = 10 on
        /// the copy leaves the original's Price unchanged.
        /// </summary>
        public ListTicketTotalResponse ShallowCopy()
        {
            return (ListTicketTotalResponse)MemberwiseClone();
        }
    }
}
