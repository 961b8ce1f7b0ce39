namespace Cyvito.Services
{
    /// <summary>
    /// Status numbers of a parking ticket as the server sends them.
    /// </summary>
    public enum TicketStatus
    {
        OnMoneyPaid = 1,
        Consession = 2
    }
}
