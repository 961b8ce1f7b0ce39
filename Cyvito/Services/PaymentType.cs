namespace Cyvito.Services
{
    /// <summary>
    /// Payment type numbers of a payment method as the server sends them.
    /// </summary>
    public enum PaymentType
    {
        BankCardPayment = 1,
        MobilePhone = 2,
        BankTicket = 3,
        ApplePayPayment = 4
    }
}
