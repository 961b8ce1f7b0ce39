namespace Cyvito.Cards
{
    // Результат чтения карты
    public class CardReadInfo
    {
        // Результат чтения
        public CardReadStatus Status { get; set; }

        // Ключ карты
        public CardKey Key { get; set; }

        // Ключ Cyvito (номер транспортной карты)
        public CardKey CyvitoKey { get; set; }

        // Дополнительные данные (банковская карта)
        public PrintableCardInfo AdditionalCardInfo { get; set; }

        // Чем закончилось чтение
        public EndReadMethod EndRead { get; set; }
    }
}
