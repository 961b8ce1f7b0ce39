/*
 * Json.NET target for one tariff offer: ids, name, price, a ChoseDate int, an end time and a
 * calendar type string.
 */
namespace Cyvito.ApiModel.Client
{
    using System;

    using Newtonsoft.Json;

    public class Tariff
    {
        [JsonProperty(PropertyName = "trfId")]
        public int Id { get; set; }

        /// <summary>
        /// Trfp_id is read from trfpId, and Name is read from ticketName.
        /// </summary>
        [JsonProperty(PropertyName = "trfpId")]
        public int Trfp_id { get; set; }

        [JsonProperty(PropertyName = "ticketName")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "price")]
        public decimal Price { get; set; }

        [JsonProperty(PropertyName = "choseDate")]
        public int ChoseDate { get; set; }

        /// <summary>
        /// TimeTill is not nullable, so a missing timeTill leaves DateTime.MinValue.
        /// </summary>
        [JsonProperty(PropertyName = "timeTill")]
        public DateTime TimeTill { get; set; }

        [JsonProperty(PropertyName = "calendarType")]
        public string CalendarType { get; set; }
    }
}
