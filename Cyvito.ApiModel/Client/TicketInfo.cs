/*
 * Holds the details of one ticket: type, zoning, provider and region, series and number, price,
 * route, start and end stops with times and their Tz ints, receipt link and medium names. None of
 * the properties has JsonProperty, so Json.NET binds them by name.
 */
namespace Cyvito.ApiModel.Client
{
    using System;

    public class TicketInfo
    {
        public int TicketType { get; set; }

        /// <summary>
        /// IsZoned is an int here, while the list responses carry it as a string.
        /// </summary>
        public int IsZoned { get; set; }

        public string ProviderName { get; set; }

        public string RegionName { get; set; }

        public string TicketSeries { get; set; }

        public string TicketNumber { get; set; }

        public decimal Price { get; set; }

        public string MobilePhone { get; set; }

        public string ServiceName { get; set; }

        public string VehicleType { get; set; }

        public DateTime ExpirationDate { get; set; }

        public string StartStop { get; set; }

        public DateTime StartTime { get; set; }

        /// <summary>
        /// StartTimeTz and EndTimeTz are ints kept apart from StartTime and EndTime, and nothing
        /// here combines them.
        /// </summary>
        public int StartTimeTz { get; set; }

        public string EndStop { get; set; }

        public DateTime EndTime { get; set; }

        public int EndTimeTz { get; set; }

        public string TicketName { get; set; }

        public string ZoneEndStops { get; set; }

        public string RouteName { get; set; }

        public string PrvInn { get; set; }

        public string PrvInsurNum { get; set; }

        /// <summary>
        /// ReceiptLink is a plain string, and UrlType beside it is an int that defaults to 0.
        /// </summary>
        public string ReceiptLink { get; set; }

        public int UrlType { get; set; }

        public string MedtypeName { get; set; }

        public string MediumName { get; set; }
    }
}
