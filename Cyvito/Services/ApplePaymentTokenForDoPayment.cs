/*
 * Data holder for three string values of a payment token, with no logic.
 */
namespace Cyvito.Services
{
    public class ApplePaymentTokenForDoPayment
    {
        public string PaymentData { get; set; }
        public string PaymentMethod { get; set; }
        public string TransactionIdentifier { get; set; }
    }
}
