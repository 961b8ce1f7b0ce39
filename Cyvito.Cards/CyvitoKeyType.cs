namespace Cyvito.Cards
{
    // Тип ключа
    public enum CyvitoKeyType
    {
        // Билетный ключ
        Ticket,
        // Технический ключ
        Tech
    }
}
