// Part of the server stand-in (see ServerApp.cs): the client's wallet (one balance shared by
// top-ups, purchases and parking), its bonus funds, the operations log that GetHistory reads,
// and the home page's banner.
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
        private int lastId = 1000;

        /// <summary>
        /// The bonus funds a new client starts with (bsId, bsName, maxBuyPct, moneyAmount...).
        /// </summary>
        public List<ListBonusFundsResponse> BonusFunds { get; } = new List<ListBonusFundsResponse>();

        /// <summary>
        /// Home page banners; ApAdGet offers the last one.
        /// </summary>
        public List<Banner> Banners { get; } = new List<Banner>();

        /// <summary>
        /// One number series for every id the server hands out (cards, tickets, operations...).
        /// </summary>
        public int NewId() => ++lastId;

        public List<ListBonusFundsResponse> Funds(Account account) => account.BonusFunds ??= Copy(BonusFunds);

        /// <summary>
        /// Adds an operation to the client's history: type 1 is a write-off, 2 a top-up.
        /// </summary>
        public Operation Record(Account account, int type, string desc, decimal amount)
        {
            var now = DateTime.Now;
            var operation = new Operation
            {
                TrnId = NewId(), Op_time = now, OperationLocalTime = now, Op_type = type, Desc = desc, Amount = amount,
                OperationOffsetMinutes = (int)TimeZoneInfo.Local.GetUtcOffset(now).TotalMinutes, ReceiptAvl = amount > 0 ? 1 : 0
            };
            account.History.Add(operation);
            return operation;
        }

        /// <summary>
        /// Takes money from the wallet; a balance that then falls below the auto top-up threshold
        /// is topped up from the linked card.
        /// </summary>
        public void Charge(Account account, decimal amount)
        {
            if (account.Balance < amount)
                throw new ApiError(400, "ERR_NO_MONEY", "There is not enough money in the wallet");
            account.Balance -= amount;
            var autopay = account.Autopay;
            if (autopay.Autopay == 1 && account.Balance < autopay.Threshold)
            {
                account.Balance += autopay.Amount;
                Record(account, 2, "Auto top-up from card " + autopay.CardNum, autopay.Amount);
            }
        }

        public static T Copy<T>(T value) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));
    }

    public partial class Account
    {
        public decimal Balance { get; set; }

        /// <summary>
        /// This client's own copy of the bonus funds, made at first use.
        /// </summary>
        public List<ListBonusFundsResponse> BonusFunds { get; set; }

        public List<Operation> History { get; } = new List<Operation>();
    }

    /// <summary>
    /// One history entry, with what its ticket, receipt and feedback routes need.
    /// </summary>
    public class Operation : History
    {
        /// <summary>
        /// The ticket GetTicket answers for this operation, if any.
        /// </summary>
        [JsonIgnore]
        public int TktId { get; set; }

        [JsonIgnore]
        public GetFeedbackResponse Feedback { get; set; }
    }

    public class Banner
    {
        public string Id { get; set; }
        public byte[] File { get; set; }
        public string Url { get; set; }
    }

    public static class WalletRoutes
    {
        public static void Map(WebApplication web, State s)
        {
            web.MapGet("/api/v3/service/balance", ServerApp.Reply(s, c => new BalanceResult { Balance = s.Client(c.Token).Balance }));
            web.MapGet("/api/v3/service/ListBonusFunds", ServerApp.Reply(s, c => s.Funds(s.Client(c.Token))));
            web.MapGet("/api/v3/service/ListClientBs", ServerApp.Reply(s, c =>
                s.Funds(s.Client(c.Token)).Select(f => new ListClientBsResponse { BsId = f.BsId, BsName = f.BsName }).ToList()));
            web.MapGet("/api/v3/service/ApAdGet", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                return new ApAdGetResponse { Id = s.Banners.LastOrDefault()?.Id };
            }));
            web.MapGet("/api/v3/service/ApAdBnrGet", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                var banner = s.Banners.FirstOrDefault(b => b.Id == c.Query("id")) ?? throw new ApiError(400, "ERR_BAD_PARAMS", "No such banner");
                return new ApAdBnrGetResponse { BnrFile = banner.File, BnrUrl = banner.Url };
            }));
        }
    }
}
