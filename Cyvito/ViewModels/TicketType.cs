namespace Cyvito.ViewModels
{
    /// <summary>
    /// Ticket type numbers of a ticket's details as the server sends them.
    /// </summary>
    public enum TicketType
    {
        PassWithNumber = 1
    }
}
