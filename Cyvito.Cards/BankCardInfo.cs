namespace Cyvito.Cards
{
    // Данные банковской карты
    public class BankCardInfo : PrintableCardInfo
    {
        // Год окончания действия, "YY"
        public string Year { get; set; }

        // Месяц окончания действия, "MM"
        public string Month { get; set; }
    }
}
