/*
 * One entry with trfId, trfName and a decimal price, plus nullable passLimit, listEdId and
 * logoEdId and a calendarType string.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class ListAvailTicketsResponse
    {
        [JsonProperty("trfId")]
        public int TrfId { get; set; }

        [JsonProperty("trfName")]
        public string TrfName { get; set; }

        [JsonProperty("price")]
        public decimal Price { get; set; }

        /// <summary>
        /// These three are nullable, so a missing or null key leaves them unset instead of zero.
        /// </summary>
        [JsonProperty("passLimit")]
        public int? PassLimit { get; set; }

        [JsonProperty("listEdId")]
        public int? ListEdId { get; set; }

        [JsonProperty("logoEdId")]
        public int? LogoEdId { get; set; }

        [JsonProperty("calendarType")]
        public string CalendarType { get; set; }
    }
}
