// Part of the server stand-in (see ServerApp.cs): buying tickets with a basket. The server prices
// the basket itself, takes off a coupon's discount, and checks that the one or two payments
// (source 0 the wallet, 1 a bonus fund, 2 a bank card) add up to it. Wallet and bonus payments
// are taken when the basket completes: at once, or when the bank's page has taken every card
// payment (see Payments.cs). Then the tickets are issued and each payment is recorded.
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvito.ApiModel.Client;
using Microsoft.AspNetCore.Builder;

namespace Cyvito.Server
{
    public partial class State
    {
        public List<ListPurchaseSourceResponse> PurchaseSources { get; } = new List<ListPurchaseSourceResponse>();

        /// <summary>
        /// Creates the basket; answers the payment page of each card payment (none when it was
        /// paid at once).
        /// </summary>
        public List<string> AddBasket(Account account, AddBasketRequest request)
        {
            if (request.BasketItems == null || request.BasketItems.Length == 0 || request.BasketItems.Any(x => x.Cnt < 1))
                throw new ApiError(400, "ERR_BAD_PARAMS", "The basket is empty");
            var basket = new Basket { BskId = NewId() };
            foreach (var item in request.BasketItems)
            {
                var fare = FindFare(item.TrfId);
                if (fare.CalendarType != null && item.FromDate == null)
                    throw new ApiError(400, "ERR_BAD_PARAMS", fare.Name + " needs a start date");
                var price = Price(fare, item.StopFrom, item.StopTo);
                basket.Lines.Add((fare, item, price));
                basket.Items.Add(new ListBasketItemResponse
                {
                    TrfId = fare.Id, TrfName = fare.Name, Cnt = item.Cnt, Currency = (string)LoginReply["currency"], Price = (double)price,
                    StopFromName = fare.Zonal ? Stop(item.StopFrom).Name : null, StopToName = fare.Zonal ? Stop(item.StopTo).Name : null
                });
            }
            var total = basket.Lines.Sum(x => x.Price * x.Item.Cnt);
            if (!string.IsNullOrEmpty(request.CpnNo))
            {
                basket.Coupon = FreeCoupon(request.CpnNo);
                total -= Discount(basket.Coupon, total);
            }
            basket.Parts.AddRange(new[] { (Src: request.SrcId1, PayId: request.PayId1, Amount: request.Amount1), (Src: request.SrcId2, PayId: request.PayId2, Amount: request.Amount2) }
                .Where(x => x.Src != null).Select(x => new Part(x.Src.Value, x.PayId, x.Amount ?? 0)));
            if (basket.Parts.Sum(x => x.Amount) != total)
                throw new ApiError(400, "ERR_BAD_PARAMS", $"The payments don't add up to the basket's price of {total:0.00}");
            CheckFunds(account, basket.Parts, total);
            foreach (var part in basket.Parts.Where(x => x.Src == 2))
                basket.Orders.Add(NewOrder(account, part.Amount, () =>
                {
                    if (basket.Orders.All(x => x.Done))
                        Complete(account, basket);
                }));
            if (basket.Orders.Count == 0)
                Complete(account, basket);
            return basket.Orders.Select(x => x.Url).ToList();
        }

        public decimal Discount(Coupon coupon, decimal sum) =>
            coupon.Percent > 0 ? Math.Round(sum * coupon.Percent / 100, 2) : Math.Min(coupon.Amount, sum);

        /// <summary>
        /// The wallet and bonus payments must be covered; a bonus fund pays at most MaxBuyPct
        /// percent of the basket.
        /// </summary>
        private void CheckFunds(Account account, List<Part> parts, decimal total)
        {
            foreach (var part in parts)
            {
                if (part.Amount < 0 || part.Src < 0 || part.Src > 2)
                    throw new ApiError(400, "ERR_BAD_PARAMS", "Unknown payment");
                if (part.Src == 0 && account.Balance < part.Amount)
                    throw new ApiError(400, "ERR_NO_MONEY", "There is not enough money in the wallet");
                if (part.Src != 1)
                    continue;
                var fund = Funds(account).FirstOrDefault(x => x.BsId == part.PayId) ?? throw new ApiError(400, "ERR_BAD_PARAMS", "No such bonus fund");
                if (fund.MoneyAmount < part.Amount)
                    throw new ApiError(400, "ERR_NO_MONEY", "There are not enough bonuses in " + fund.BsName);
                if (part.Amount > total * fund.MaxBuyPct / 100)
                    throw new ApiError(400, "ERR_BONUS_LIMIT", $"{fund.BsName} pays at most {fund.MaxBuyPct:0.##}% of a purchase");
            }
        }

        private void Complete(Account account, Basket basket)
        {
            CheckFunds(account, basket.Parts, basket.Parts.Sum(x => x.Amount));
            account.Baskets.Add(basket);
            var tickets = basket.Lines.SelectMany(x => Enumerable.Range(0, x.Item.Cnt)
                .Select(_ => Issue(account, x.Fare, x.Item.StopFrom, x.Item.StopTo, x.Item.FromDate))).ToList();
            var desc = "Purchase: " + string.Join(", ", basket.Items.Select(x => x.Cnt > 1 ? $"{x.TrfName} x{x.Cnt}" : x.TrfName));
            foreach (var part in basket.Parts.DefaultIfEmpty(new Part(0, null, 0)))
            {
                if (part.Src == 0)
                    Charge(account, part.Amount);
                var fund = Funds(account).FirstOrDefault(x => part.Src == 1 && x.BsId == part.PayId);
                if (fund != null)
                {
                    fund.MoneyAmount -= part.Amount;
                    fund.BonusAmount -= part.Amount;
                }
                var operation = Record(account, 1, desc, part.Amount);
                operation.BskId = basket.BskId;
                operation.HasTicket = 1;
                operation.TktId = tickets[0].TktId;
                basket.Sources.Add(new ListBasketSourcesResponse
                {
                    TrnId = operation.TrnId, SrcType = part.Src, Amount = (double)part.Amount,
                    Descr = fund?.BsName ?? PurchaseSources.FirstOrDefault(x => x.SrcId == part.Src)?.SrcName
                });
            }
            if (basket.Coupon != null)
            {
                basket.Coupon.Used = true;
                basket.Coupon.Basket = null;
            }
        }
    }

    public partial class Account
    {
        public List<Basket> Baskets { get; } = new List<Basket>();
    }

    public class Basket
    {
        public int BskId { get; set; }
        public List<(Fare Fare, AddBasketRequest.Basketitem Item, decimal Price)> Lines { get; } = new List<(Fare, AddBasketRequest.Basketitem, decimal)>();
        public List<ListBasketItemResponse> Items { get; } = new List<ListBasketItemResponse>();
        public List<Part> Parts { get; } = new List<Part>();
        public List<Order> Orders { get; } = new List<Order>();
        public Coupon Coupon { get; set; }

        /// <summary>
        /// Each payment made, with the operation that recorded it.
        /// </summary>
        public List<ListBasketSourcesResponse> Sources { get; } = new List<ListBasketSourcesResponse>();
    }

    /// <summary>
    /// One payment of a basket: Src 0 wallet, 1 bonus fund PayId, 2 bank card.
    /// </summary>
    public record Part(int Src, int? PayId, decimal Amount);

    public static class BuyingRoutes
    {
        public static void Map(WebApplication web, State s)
        {
            web.MapGet("/api/v3/service/ListPurchaseSource", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                return s.PurchaseSources;
            }));
            web.MapPost("/api/v3/service/AddBasket", ServerApp.Reply(s, c => s.AddBasket(s.Client(c.Token), c.Body<AddBasketRequest>())));
            web.MapGet("/api/v3/service/GetCouponDiscount", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                var coupon = s.FreeCoupon(c.Query("cpnNo"));
                if (!decimal.TryParse(c.Query("sum"), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out var sum))
                    throw new ApiError(400, "ERR_BAD_PARAMS", "A sum is expected");
                coupon.Basket = c.Query("basketExtId");
                return new GetCouponDiscountResponse { Amount = s.Discount(coupon, sum) };
            }));
            web.MapPost("/api/v3/service/SetCouponFree", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                var request = c.Body<SetCouponFreeRequest>();
                var coupon = s.FreeCoupon(request.CpnNo);
                if (coupon.Basket == request.BasketExtId)
                    coupon.Basket = null;
                return null;
            }));
            web.MapGet("/api/v3/service/ListBasketItem", ServerApp.Reply(s, c => Find(s, c).Items));
            web.MapGet("/api/v3/service/ListBasketSources", ServerApp.Reply(s, c => Find(s, c).Sources));
        }

        private static Basket Find(State s, Call c) =>
            s.Client(c.Token).Baskets.FirstOrDefault(x => x.BskId == c.Int("bskId")) ?? throw new ApiError(400, "ERR_BAD_PARAMS", "No such basket");
    }
}
