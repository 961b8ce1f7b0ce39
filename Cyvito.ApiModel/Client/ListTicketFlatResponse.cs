/*
 * Json.NET target for one ticket tariff offer: id, name, price, an optional pass limit, optional
 * picture ids and a calendar type string.
 */
namespace Cyvito.ApiModel.Client
{
    using Newtonsoft.Json;

    public class ListTicketFlatResponse
    {
        [JsonProperty("trfId")]
        public int TrfId { get; set; }

        [JsonProperty("trfName")]
        public string TrfName { get; set; }

        [JsonProperty("price")]
        public decimal Price { get; set; }

        /// <summary>
        /// PassLimit, ListEdId and LogoEdId are nullable, so a missing or null key reads as null
        /// rather than 0 and can be told apart from a real 0.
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
