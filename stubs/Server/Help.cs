// Part of the server stand-in (see ServerApp.cs): tariff information drawn from the fares, and
// the helpdesk, which keeps each support request with its files. The legal and what's-new links
// are in data.json ("links", see Start.cs).
using System.Collections.Generic;
using System.Linq;
using Cyvito.ApiModel.Client;
using Microsoft.AspNetCore.Builder;

namespace Cyvito.Server
{
    public partial class State
    {
        public List<ListTariff.Provider> Providers { get; } = new List<ListTariff.Provider>();

        public List<ListTariff.Type> FareTypes { get; } = new List<ListTariff.Type>();

        public List<SubjectsResponse> Subjects { get; } = new List<SubjectsResponse>();

        /// <summary>
        /// Support requests received, oldest first.
        /// </summary>
        public List<SupportRequest> Issues { get; } = new List<SupportRequest>();

        /// <summary>
        /// The passes (or the tickets) with their services, fare types and providers.
        /// </summary>
        public ListTariff Tariffs(bool passes)
        {
            var fares = Fares.Where(x => x.Pass == passes).ToList();
            var services = Services.Where(x => fares.Any(f => f.ServiceId == x.Id)).ToList();
            return new ListTariff
            {
                Providers = Providers.Where(x => services.Any(v => v.ProviderId == x.Id)).ToArray(),
                Types = FareTypes.Where(x => fares.Any(f => f.TypeId == x.Id)).ToArray(),
                Services = services.Select(x => new ListTariff.Service { Id = x.Id, Type = 1, IsZoned = x.IsZoned, Name = x.Name }).ToArray(),
                Tariffs = fares.Select(x => new ListTariff.Tariff
                {
                    Provider = FindService(x.ServiceId).ProviderId, Type = x.TypeId, Service = x.ServiceId, Name = x.Name, Price = x.Price, TrfpId = x.Id, TrfId = x.Id
                }).ToArray()
            };
        }
    }

    public record SupportRequest(long Id, Account Account, IssuesRequest Request);

    public static class HelpRoutes
    {
        public static void Map(WebApplication web, State s)
        {
            web.MapPost("/api/v3/service/ListTariffPass", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                return s.Tariffs(true);
            }));
            web.MapPost("/api/v3/service/ListTariffTicket", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                return s.Tariffs(false);
            }));
            web.MapGet("/api/v3/service/subjects", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                return s.Subjects;
            }));
            web.MapPost("/api/v3/service/issues", ServerApp.Reply(s, c =>
            {
                var account = s.Client(c.Token);
                var request = c.Body<IssuesRequest>();
                if (string.IsNullOrWhiteSpace(request.IssueContent) || (!s.Subjects.Any(x => x.SubjectId == request.SubjectId) && string.IsNullOrWhiteSpace(request.FreeSubjectName)))
                    throw new ApiError(400, "ERR_BAD_PARAMS", "A subject and a text are required");
                var issue = new SupportRequest(s.NewId(), account, request);
                s.Issues.Add(issue);
                return issue.Id;
            }));
        }
    }
}
