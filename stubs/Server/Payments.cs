// Part of the server stand-in (see ServerApp.cs): wallet top-ups, the linked bank card with auto
// top-up, and the bank's payment page. A payment that needs the bank gets an order whose page,
// /payment/pay/{id}, takes the money (or declines, when DeclinePayments is set), does what the
// order was for and redirects to /payment/return/ (or /payment/fail/); both then lead to
// /payment/end, the navigation the app waits for before it leaves the web view.
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvito.ApiModel.Client;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Cyvito.Server
{
    public partial class State
    {
        public List<PaymentMethodsResponse> PaymentMethods { get; } = new List<PaymentMethodsResponse>();

        public GetPsFlagsResult PsFlags { get; set; }

        /// <summary>
        /// The most one top-up may be.
        /// </summary>
        public decimal PayLimit { get; set; }

        public string PayLimitMessage => $"One top-up can be at most {PayLimit:0.00}";

        /// <summary>
        /// Coupons: one with a Percent lowers a basket's sum, one with an Amount tops up the wallet
        /// (or lowers a basket's sum by at most that much). Each is used once.
        /// </summary>
        public List<Coupon> Coupons { get; } = new List<Coupon>();

        /// <summary>
        /// Orders waiting for the payment page, by id.
        /// </summary>
        public Dictionary<string, Order> Orders { get; } = new Dictionary<string, Order>();

        /// <summary>
        /// The card the bank's page is given; LinkCard links it.
        /// </summary>
        public string PaymentCard { get; set; }

        /// <summary>
        /// When set, the bank's page declines every payment.
        /// </summary>
        public bool DeclinePayments { get; set; }

        /// <summary>
        /// Opens an order; its Url is its payment page.
        /// </summary>
        public Order NewOrder(Account account, decimal amount, Action paid)
        {
            var id = Guid.NewGuid().ToString("N");
            return Orders[id] = new Order { Id = id, Url = Url + "payment/pay/" + id, Account = account, Amount = amount, Paid = paid };
        }

        /// <summary>
        /// What the bank's page does: takes the money and completes the order. Answers where the
        /// page then redirects.
        /// </summary>
        public string Pay(string orderId)
        {
            if (!Orders.TryGetValue(orderId, out var order) || (!order.Done && DeclinePayments))
                return "payment/fail/";
            if (!order.Done)
            {
                order.Done = true;
                try
                {
                    order.Paid();
                }
                catch (ApiError)
                {
                    order.Done = false;
                    return "payment/fail/";
                }
            }
            return "payment/return/";
        }

        public PaymentResponse TopUp(Account account, DoPaymentRequest request)
        {
            var method = PaymentMethods.FirstOrDefault(m => m.PaymentMethodId == request.PaymentMethod)
                ?? throw new ApiError(400, "ERR_BAD_PARAMS", "Unknown payment method");
            var amount = request.Amount / 100m;
            if (amount > PayLimit)
                return new PaymentResponse { ErrorCode = 1, ErrorMessage = PayLimitMessage };
            if (amount <= 0)
                return new PaymentResponse { ErrorCode = 2, ErrorMessage = "The amount must be above zero" };
            Action credit = () =>
            {
                account.Balance += amount;
                Record(account, 2, "Top-up: " + method.PaymentName, amount);
            };
            // 1 bank card and 3 bank slip go through the bank's page; 2 is charged to the phone.
            if (method.PaymentType != 2)
            {
                var order = NewOrder(account, amount, credit);
                return new PaymentResponse { OrderId = order.Id, FormUrl = order.Url };
            }
            if (string.IsNullOrEmpty(request.AdditionalParameters?.PhoneNumber))
                return new PaymentResponse { ErrorCode = 3, ErrorMessage = "A phone number is required" };
            credit();
            return new PaymentResponse { OrderId = Guid.NewGuid().ToString("N") };
        }

        public Coupon FreeCoupon(string number) =>
            Coupons.FirstOrDefault(x => string.Equals(x.No, number, StringComparison.OrdinalIgnoreCase) && !x.Used)
                ?? throw new ApiError(400, "ERR_COUPON", "This coupon is unknown or already used");
    }

    public partial class Account
    {
        /// <summary>
        /// The linked card (CardNum, CardType) and auto top-up (Autopay 1 on, Threshold, Amount).
        /// </summary>
        public AutopayData Autopay { get; } = new AutopayData();
    }

    public class Coupon
    {
        public string No { get; set; }
        public decimal Percent { get; set; }
        public decimal Amount { get; set; }
        public bool Used { get; set; }

        /// <summary>
        /// The basket (its external id) that GetCouponDiscount reserved it for.
        /// </summary>
        public string Basket { get; set; }
    }

    public class Order
    {
        public string Id { get; set; }
        public string Url { get; set; }
        public Account Account { get; set; }
        public decimal Amount { get; set; }
        public Action Paid { get; set; }
        public bool Done { get; set; }
    }

    public static class PaymentRoutes
    {
        public static void Map(WebApplication web, State s)
        {
            web.MapGet("/payment/pay/{id}", (string id) =>
            {
                lock (s)
                    return Results.Redirect(s.Url + s.Pay(id));
            });
            web.MapGet("/payment/return/", () => Results.Redirect(s.Url + "payment/end"));
            web.MapGet("/payment/fail/", () => Results.Redirect(s.Url + "payment/end"));
            web.MapGet("/payment/end", () => Results.Content("<html><body>You can go back to the app.</body></html>", "text/html"));

            web.MapGet("/api/v3/service/getPsFlags", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                return s.PsFlags;
            }));
            web.MapGet("/api/v3/service/paymentmethods", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                return s.PaymentMethods;
            }));
            web.MapGet("/api/v3/service/GetPayLimitMessage", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                return new GetPayLimitMessageResponse { PayLimit = s.PayLimitMessage };
            }));
            web.MapPost("/api/v3/service/dopayment", ServerApp.Reply(s, c => s.TopUp(s.Client(c.Token), c.Body<DoPaymentRequest>())));
            web.MapPost("/api/v3/service/AddCouponPayment", ServerApp.Reply(s, c =>
            {
                var account = s.Client(c.Token);
                var coupon = s.FreeCoupon(c.Body<AddCouponPaymentRequest>().CpnNo);
                if (coupon.Amount <= 0 || coupon.Basket != null)
                    throw new ApiError(400, "ERR_COUPON", "This coupon doesn't top up the wallet");
                coupon.Used = true;
                account.Balance += coupon.Amount;
                s.Record(account, 2, "Top-up: coupon " + coupon.No, coupon.Amount);
                return null;
            }));

            web.MapGet("/api/v3/service/linkCard", ServerApp.Reply(s, c =>
            {
                var account = s.Client(c.Token);
                return new LinkCardResponse
                {
                    FormUrl = s.NewOrder(account, 0, () =>
                    {
                        account.Autopay.CardNum = "**** " + s.PaymentCard[^4..];
                        account.Autopay.CardType = s.PaymentCard[0] == '4' ? "VISA" : s.PaymentCard[0] == '5' ? "MasterCard" : "Card";
                    }).Url
                };
            }));
            web.MapGet("/api/v3/service/unlinkCard", ServerApp.Reply(s, c =>
            {
                var autopay = s.Client(c.Token).Autopay;
                autopay.CardNum = autopay.CardType = null;
                autopay.Autopay = 0;
                return null;
            }));
            web.MapPost("/api/v3/service/setAutopayParams", ServerApp.Reply(s, c =>
            {
                var autopay = s.Client(c.Token).Autopay;
                var request = c.Body<AutopayParams>();
                if (request.Amount <= 0 || request.Threshold < 0 || request.Amount > s.PayLimit)
                    throw new ApiError(400, "ERR_BAD_PARAMS", "The top-up amount or threshold is not allowed");
                autopay.Amount = request.Amount;
                autopay.Threshold = request.Threshold;
                return null;
            }));
            web.MapGet("/api/v3/service/addAutopayment", ServerApp.Reply(s, c =>
            {
                var autopay = s.Client(c.Token).Autopay;
                if (autopay.CardNum == null || autopay.Amount <= 0)
                    throw new ApiError(400, "ERR_BAD_PARAMS", "Link a card and set the top-up first");
                autopay.Autopay = 1;
                return null;
            }));
            web.MapGet("/api/v3/service/removeAutopayment", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token).Autopay.Autopay = 0;
                return null;
            }));
            web.MapGet("/api/v3/service/getAutopayData", ServerApp.Reply(s, c => s.Client(c.Token).Autopay));
        }
    }
}
