/*
 * Holds a card number and expiry date, both as unparsed strings.
 */
namespace Cyvito.Models
{
    public class BankCard
    {
        public string CardNumber { get; set; }
        public string ExpireDateString { get; set; }
    }
}
