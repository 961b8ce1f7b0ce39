namespace Cyvito.Cards
{
    // Ключ карты
    public class CardKey
    {
        // Тип ключа
        public KeyIdType IdType { get; set; }

        // Значение ключа
        public byte[] Id { get; set; }
    }
}
