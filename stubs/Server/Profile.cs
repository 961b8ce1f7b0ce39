// Part of the server stand-in (see ServerApp.cs): the operations history with each operation's
// ticket, receipt page and trip feedback; pushes sent to an installation; notification settings,
// password change and closing the account; the region API's region change and region names in
// the caller's language.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Cyvito.ApiModel.Client;
using Cyvito.ApiModel.Roaming;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Cyvito.Server
{
    public partial class State
    {
        /// <summary>
        /// Pushes sent, by installation id.
        /// </summary>
        public Dictionary<string, List<ListPushHistoryResponse>> Pushes { get; } = new Dictionary<string, List<ListPushHistoryResponse>>();

        /// <summary>
        /// The notification settings a new client starts with, one per notice type (NeType).
        /// </summary>
        public List<NoticeRequest> NoticeTypes { get; } = new List<NoticeRequest>();

        /// <summary>
        /// Requests to close an account, oldest first.
        /// </summary>
        public List<(Account Account, DateTime Time)> RemoveRequests { get; } = new List<(Account, DateTime)>();

        /// <summary>
        /// Region names by language code (any case), then region id.
        /// </summary>
        public Dictionary<string, Dictionary<int, string>> RegionNames { get; } = new Dictionary<string, Dictionary<int, string>>(StringComparer.OrdinalIgnoreCase);

        public void Push(string installId, string text)
        {
            if (!Pushes.TryGetValue(installId, out var sent))
                Pushes[installId] = sent = new List<ListPushHistoryResponse>();
            sent.Add(new ListPushHistoryResponse { MsgId = NewId(), MsgText = text, SendTime = DateTime.Now });
        }

        public List<NoticeRequest> Notices(Account account) => account.Notices ??= Copy(NoticeTypes);

        public List<Region> RegionsIn(string lang) => Regions.Select(r => new Region
        {
            RgnId = r.RgnId,
            Name = RegionNames.TryGetValue(lang ?? "", out var names) && names.TryGetValue(r.RgnId, out var name) ? name : r.Name
        }).ToList();

        public TicketInfo TicketOf(Account account, Operation operation)
        {
            var ticket = account.Tickets.FirstOrDefault(x => x.TktId == operation.TktId) ?? throw new ApiError(400, "ERR_BAD_PARAMS", "This operation has no ticket");
            var card = account.Mediums.FirstOrDefault(x => x.Id == ticket.MediumId);
            var service = FindService(ticket.Fare.ServiceId);
            var tz = (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes;
            return new TicketInfo
            {
                TicketType = 1, IsZoned = ticket.Fare.Zonal ? 1 : 0, TicketNumber = ticket.TktId.ToString(), TicketName = ticket.TktName,
                Price = ticket.Price ?? 0, MobilePhone = account.Phone, ServiceName = service.Name, RouteName = ticket.LineName,
                ProviderName = Providers.FirstOrDefault(x => x.Id == service.ProviderId)?.Name,
                RegionName = Regions.FirstOrDefault(x => x.RgnId == account.RegionId)?.Name,
                StartStop = ticket.StopFromName, EndStop = ticket.StopToName,
                ZoneEndStops = ticket.Fare.Zonal ? ticket.StopFromName + " - " + ticket.StopToName : null,
                StartTime = ticket.ValidFrom ?? default, StartTimeTz = tz, EndTime = ticket.ValidTo ?? default, EndTimeTz = tz,
                ExpirationDate = ticket.ValidTo ?? default, MediumName = card?.Name, MedtypeName = MediumTypes.FirstOrDefault(x => x.Id == card?.TypeId)?.Name
            };
        }

        public string Receipt(Account account, Operation operation) =>
            "<html><body><h1>Receipt</h1>"
            + $"<p>Operation {operation.TrnId}, {operation.OperationLocalTime:yyyy-MM-dd HH:mm}</p>"
            + $"<p>{WebUtility.HtmlEncode(operation.Desc)}</p>"
            + $"<p>{(operation.Op_type == 2 ? "Credited" : "Paid")}: {operation.Amount:0.00} {LoginReply["currency"]}</p>"
            + $"<p>Client {WebUtility.HtmlEncode(account.Phone ?? account.Email)}</p></body></html>";
    }

    public partial class Account
    {
        /// <summary>
        /// This client's notification settings, copied from NoticeTypes at first use.
        /// </summary>
        public List<NoticeRequest> Notices { get; set; }

        /// <summary>
        /// Set by AddClientRemoveReq: the account no longer logs in.
        /// </summary>
        public bool Closed { get; set; }
    }

    public static class ProfileRoutes
    {
        public static void Map(WebApplication web, State s)
        {
            // Type 0 lists every operation, 1 the write-offs, 2 the top-ups.
            web.MapPost("/api/v3/service/history", ServerApp.Reply(s, c =>
            {
                var request = c.Body<GetHistoryRequest>();
                return s.Client(c.Token).History
                    .Where(x => x.Op_time >= request.StartDate && x.Op_time <= request.EndDate && (request.OperationType == 0 || x.Op_type == request.OperationType))
                    .OrderByDescending(x => x.Op_time).ToList();
            }));
            web.MapGet("/api/v3/service/getticket", ServerApp.Reply(s, c =>
            {
                var account = s.Client(c.Token);
                return s.TicketOf(account, Operation(account, c.Int("operationId")));
            }));
            web.MapGet("/api/v3/service/GetReceipt/{clientId}", (string clientId, int trnId) =>
            {
                lock (s)
                {
                    var session = s.Sessions.GetValueOrDefault(clientId);
                    var operation = session?.Expires < DateTime.UtcNow ? null : session?.Account.History.FirstOrDefault(x => x.TrnId == trnId && x.ReceiptAvl == 1);
                    return operation == null ? Results.NotFound() : Results.Content(s.Receipt(session.Account, operation), "text/html");
                }
            });
            web.MapGet("/api/v3/service/getfeedback", ServerApp.Reply(s, c =>
            {
                var operation = Operation(s.Client(c.Token), c.Int("operationId"));
                return operation.Feedback ?? new GetFeedbackResponse { OperationId = operation.TrnId };
            }));
            web.MapPost("/api/v3/service/setfeedback", ServerApp.Reply(s, c =>
            {
                var request = c.Body<SetFeedbackRequest>();
                var operation = Operation(s.Client(c.Token), request.OperationId);
                if (operation.HasTicket != 1 || request.Rating < 1 || request.Rating > 5)
                    throw new ApiError(400, "ERR_BAD_PARAMS", "A rating from 1 to 5 for a trip is expected");
                operation.Feedback = new GetFeedbackResponse { OperationId = operation.TrnId, Lang = c.Query("lang"), Rating = request.Rating, Comment = request.Comment };
                operation.FeedbackStatus = 1;
                return null;
            }));
            web.MapGet("/api/v3/service/ListPushHistory", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                return s.Pushes.GetValueOrDefault(c.Query("deviceId") ?? "")?.OrderByDescending(x => x.SendTime).ToList() ?? new List<ListPushHistoryResponse>();
            }));

            web.MapGet("/api/v3/service/listnotice", ServerApp.Reply(s, c => s.Notices(s.Client(c.Token))));
            web.MapPost("/api/v3/service/setnotice", ServerApp.Reply(s, c =>
            {
                var request = c.Body<NoticeRequest>();
                var notice = s.Notices(s.Client(c.Token)).FirstOrDefault(x => x.NeType == request.NeType) ?? throw new ApiError(400, "ERR_BAD_PARAMS", "No such notice type");
                if (new[] { request.NtfEmail, request.NtfPush, request.NtfSms }.Any(x => x != 0 && x != 1))
                    throw new ApiError(400, "ERR_BAD_PARAMS", "A setting is 0 or 1");
                (notice.NtfEmail, notice.NtfPush, notice.NtfSms) = (request.NtfEmail, request.NtfPush, request.NtfSms);
                return null;
            }));
            web.MapPost("/api/v3/service/changepassword", ServerApp.Reply(s, c =>
            {
                var account = s.Client(c.Token);
                var request = c.Body<ChangepasswordRequest>();
                if (!account.CheckPassword(request.OldPassword))
                    throw new ApiError(400, "ERR_OLD_PASSWORD", "The current password is wrong");
                if (string.IsNullOrEmpty(request.NewPassword))
                    throw new ApiError(400, "ERR_BAD_PARAMS", "A password is required");
                account.SetPassword(request.NewPassword);
                return null;
            }));
            web.MapGet("/api/v3/service/GetClientRemoveWarning", ServerApp.Reply(s, c =>
            {
                var account = s.Client(c.Token);
                return new GetClientRemoveWarningResponse
                {
                    Warning = $"The account is closed with its {account.Mediums.Count} cards and {account.Tickets.Count} tickets, and the wallet's {account.Balance:0.00} is lost."
                };
            }));
            web.MapGet("/api/v3/service/AddClientRemoveReq", ServerApp.Reply(s, c =>
            {
                var account = s.Client(c.Token);
                account.Closed = true;
                s.RemoveRequests.Add((account, DateTime.Now));
                s.ExpireTokens(account);
                return null;
            }));

            web.MapPost("/api/ChangeRegion", ServerApp.Reply(s, c =>
            {
                var account = s.Client(c.Query("uid"));
                account.RegionId = s.Regions.FirstOrDefault(x => x.RgnId == c.Int("regionId"))?.RgnId ?? throw new ApiError(400, "ERR_BAD_PARAMS", "No such region");
                return null;
            }));
        }

        private static Operation Operation(Account account, int trnId) =>
            account.History.FirstOrDefault(x => x.TrnId == trnId) ?? throw new ApiError(400, "ERR_BAD_PARAMS", "No such operation");
    }
}
