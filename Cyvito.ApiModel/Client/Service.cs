/*
 * Json.NET target for one service: id, optional base price, name, note, type and a flag for
 * whether a ticket can be bought. DisplayPrice and ImageName are also kept here.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class Service
    {
        [JsonProperty("Srv_id")]
        public int Id { get; set; }

        /// <summary>
        /// BasePrice is nullable, so a service without a price reads as null rather than 0.
        /// </summary>
        public decimal? BasePrice { get; set; }

        public string Name { get; set; }

        public string Note { get; set; }

        public string ServiceTypeName { get; set; }

        [JsonProperty("Srvg_id")]
        public ServiceType ServiceType { get; set; }

        [JsonProperty("Ticket_avl")]
        public bool CanBuyTicket { get; set; }

        /// <summary>
        /// DisplayPrice and ImageName have no JsonProperty and bind by their own names if those
        /// keys are present.
        /// </summary>
        public string DisplayPrice { get; set; }

        public string ImageName { get; set; }
    }
}
