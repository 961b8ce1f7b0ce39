// Part of the server stand-in (see ServerApp.cs): the transport catalogue (services, their routes
// or lines with stops, and fares) and the tickets each client holds. A zonal fare costs its Price
// plus ZonePrice for each zone between the two stops; a flat fare costs its Price.
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvito.ApiModel.Client;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;

namespace Cyvito.Server
{
    public partial class State
    {
        public List<TransportService> Services { get; } = new List<TransportService>();

        /// <summary>
        /// Routes of a service with UseFixedPlace 0, lines of one with UseFixedPlace 1.
        /// </summary>
        public List<TransportRoute> Routes { get; } = new List<TransportRoute>();

        public List<Stop> Stops { get; } = new List<Stop>();

        public List<Fare> Fares { get; } = new List<Fare>();

        public Fare FindFare(int id) => Fares.FirstOrDefault(f => f.Id == id) ?? throw new ApiError(400, "ERR_BAD_PARAMS", "No such fare");

        public TransportService FindService(int id) => Services.FirstOrDefault(x => x.Id == id) ?? throw new ApiError(400, "ERR_BAD_PARAMS", "No such service");

        public TransportRoute FindRoute(int id) => Routes.FirstOrDefault(r => r.Id == id) ?? throw new ApiError(400, "ERR_BAD_PARAMS", "No such route");

        /// <summary>
        /// The price of one ticket of the fare between two stops of one of its service's routes.
        /// </summary>
        public decimal Price(Fare fare, int? stopFrom, int? stopTo)
        {
            if (!fare.Zonal)
                return fare.Price;
            var route = Routes.FirstOrDefault(r => r.ServiceId == fare.ServiceId && r.Stops.Contains(stopFrom ?? 0) && r.Stops.Contains(stopTo ?? 0));
            if (route == null || stopFrom == stopTo)
                throw new ApiError(400, "ERR_BAD_PARAMS", "These stops are not a trip of this service");
            return fare.Price + fare.ZonePrice * Math.Abs(Stop(stopFrom).Zone - Stop(stopTo).Zone);
        }

        /// <summary>
        /// Gives the client a new ticket of the fare, valid for the fare's Days from fromDate (else
        /// from now).
        /// </summary>
        public HeldTicket Issue(Account account, Fare fare, int? stopFrom = null, int? stopTo = null, DateTime? fromDate = null)
        {
            var service = FindService(fare.ServiceId);
            var validFrom = fromDate ?? DateTime.Now;
            var ticket = new HeldTicket
            {
                TktId = NewId(), ClientId = account.Id, TktName = fare.Name, Price = Price(fare, stopFrom, stopTo),
                RestPass = fare.PassLimit, PassLimit = fare.PassLimit, TrfDescr = fare.Descr, SrvClass = service.SrvClass,
                ListEdId = fare.ListEdId, AnimatedEdId = fare.AnimatedEdId, LogoEdId = fare.LogoEdId,
                ValidFrom = validFrom, ValidTo = validFrom.AddDays(fare.Days), Fare = fare
            };
            if (fare.Zonal)
            {
                ticket.StopFrom = stopFrom;
                ticket.StopTo = stopTo;
                ticket.StopFromName = Stop(stopFrom).Name;
                ticket.StopToName = Stop(stopTo).Name;
                ticket.LineName = Routes.First(r => r.ServiceId == fare.ServiceId && r.Stops.Contains(stopFrom.Value) && r.Stops.Contains(stopTo.Value)).Name;
            }
            account.Tickets.Add(ticket);
            return ticket;
        }

        /// <summary>
        /// Puts the client's ticket on one of its cards, activated, and records it.
        /// </summary>
        public void Activate(Account account, int tktId, int mediumId)
        {
            var ticket = account.Tickets.FirstOrDefault(t => t.TktId == tktId) ?? throw new ApiError(400, "ERR_BAD_PARAMS", "No such ticket");
            var card = account.Mediums.FirstOrDefault(m => m.Id == mediumId) ?? throw new ApiError(400, "ERR_BAD_PARAMS", "No such card");
            if (ticket.IsActivated == 1 || ticket.ValidTo < DateTime.Now)
                throw new ApiError(400, "ERR_TICKET", "This ticket is already activated or has expired");
            ticket.MediumId = card.Id;
            ticket.IsActivated = 1;
            var operation = Record(account, 1, $"Activated: {ticket.TktName} on {card.Name} (#{card.Id})", 0);
            operation.TktId = ticket.TktId;
            operation.HasTicket = 1;
        }

        private Stop Stop(int? id) => Stops.FirstOrDefault(x => x.Id == id) ?? throw new ApiError(400, "ERR_BAD_PARAMS", "No such stop");
    }

    public partial class Account
    {
        public List<HeldTicket> Tickets { get; } = new List<HeldTicket>();
    }

    public class TransportService
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string IsZoned { get; set; }
        public int UseFixedPlace { get; set; }
        public int SrvClass { get; set; }
        public int ProviderId { get; set; }
    }

    public class TransportRoute
    {
        public int Id { get; set; }
        public int ServiceId { get; set; }
        public string Name { get; set; }
        public List<int> Stops { get; } = new List<int>();
    }

    public class Stop
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Zone { get; set; }
    }

    public class Fare
    {
        public int Id { get; set; }
        public int ServiceId { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }

        /// <summary>
        /// A zonal fare is bought between two stops (ListAvailTickets), a flat one is not
        /// (ListTicketFlat).
        /// </summary>
        public bool Zonal { get; set; }

        public decimal ZonePrice { get; set; }
        public int Days { get; set; }
        public int? PassLimit { get; set; }

        /// <summary>
        /// Set for a fare that starts on a date the buyer picks.
        /// </summary>
        public string CalendarType { get; set; }

        /// <summary>
        /// A travel pass (ListTariffPass) rather than a ticket (ListTariffTicket).
        /// </summary>
        public bool Pass { get; set; }

        public int TypeId { get; set; }
        public string Descr { get; set; }
        public int? ListEdId { get; set; }
        public int? AnimatedEdId { get; set; }
        public int? LogoEdId { get; set; }
    }

    /// <summary>
    /// A ticket a client holds, as ListTicketTotal shows it.
    /// </summary>
    public class HeldTicket : ListTicketTotalResponse
    {
        [JsonIgnore]
        public Fare Fare { get; set; }
    }

    public static class TicketRoutes
    {
        public static void Map(WebApplication web, State s)
        {
            web.MapGet("/api/v3/service/ListTicketTotal", ServerApp.Reply(s, c =>
            {
                var now = DateTime.Now;
                var tickets = s.Client(c.Token).Tickets;
                foreach (var ticket in tickets)
                {
                    ticket.IsExpired = ticket.ValidTo < now ? 1 : 0;
                    ticket.ValidTimeLeft = (int)Math.Max(0, ((ticket.ValidTo ?? now) - now).TotalSeconds);
                }
                return tickets;
            }));
            web.MapPost("/api/v3/service/ActivateTicket", ServerApp.Reply(s, c =>
            {
                var account = s.Client(c.Token);
                if (!s.ClientSettings.TryGetValue("CLIENT_MAN_TICKET_ACT", out var manual) || manual != "Y")
                    throw new ApiError(400, "ERR_TICKET", "Tickets are not activated by hand here");
                var request = c.Body<ActivateTicketRequest>();
                s.Activate(account, request.TktId, request.MediumId);
                return null;
            }));
            // Without activation by hand, a ticket put on a card is active at once.
            web.MapPost("/api/v3/service/SetTicketId", ServerApp.Reply(s, c =>
            {
                var request = c.Body<SetTicketIdRequest>();
                s.Activate(s.Client(c.Token), request.TktId, request.MediumId);
                return null;
            }));

            web.MapGet("/api/v3/service/ListServiceTickets", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                return s.Services.Select((x, i) => new ListServiceTicketsResponse
                {
                    SrvId = x.Id, SrvName = x.Name, IsZoned = x.IsZoned, UseFixedPlace = x.UseFixedPlace, SrvClass = x.SrvClass, SortOrder = i + 1
                }).ToList();
            }));
            web.MapGet("/api/v3/service/ListTicketFlat", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                var service = s.FindService(c.Int("srvId"));
                return s.Fares.Where(f => f.ServiceId == service.Id && !f.Zonal).Select(f => new ListTicketFlatResponse
                {
                    TrfId = f.Id, TrfName = f.Name, Price = f.Price, PassLimit = f.PassLimit, CalendarType = f.CalendarType,
                    ListEdId = f.ListEdId, LogoEdId = f.LogoEdId
                }).ToList();
            }));
            web.MapGet("/api/v3/service/ListTicketRoutes", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                var service = s.FindService(c.Int("srvId"));
                return s.Routes.Where(r => r.ServiceId == service.Id).Select(r => new ListTicketRoutesResponse { SdId = r.Id, SdName = r.Name }).ToList();
            }));
            web.MapGet("/api/v3/service/ListSrvLines", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                var service = s.FindService(c.Int("srvId"));
                return s.Routes.Where(r => r.ServiceId == service.Id).Select(r => new ListSrvLinesResponse { PgId = r.Id, LineName = r.Name }).ToList();
            }));
            web.MapGet("/api/v3/service/ListSdStops", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                return s.FindRoute(c.Int("sdId")).Stops.Select(id => s.Stops.First(x => x.Id == id))
                    .Select(x => new ListSdStopsResponse { StpId = x.Id, StName = x.Name, Lvl = x.Zone }).ToList();
            }));
            web.MapGet("/api/v3/service/ListLineStops", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                return s.FindRoute(c.Int("pgId")).Stops.Select(id => s.Stops.First(x => x.Id == id))
                    .Select(x => new ListLineStopsResponse { PlId = x.Id, StopName = x.Name }).ToList();
            }));
            web.MapPost("/api/v3/service/ListAvailTickets", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                var request = c.Body<ListAvailTicketsRequest>();
                return s.Fares.Where(f => f.ServiceId == s.FindService(request.SrvId).Id && f.Zonal).Select(f => new ListAvailTicketsResponse
                {
                    TrfId = f.Id, TrfName = f.Name, Price = s.Price(f, request.StopFrom, request.StopTo), PassLimit = f.PassLimit,
                    CalendarType = f.CalendarType, ListEdId = f.ListEdId, LogoEdId = f.LogoEdId
                }).ToList();
            }));
        }
    }
}
