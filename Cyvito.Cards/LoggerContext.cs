namespace Cyvito.Cards
{
    // Источник сообщения журнала
    public enum LoggerContext
    {
        // Ридер
        Reader,
        // Карта
        Card
    }
}
