/*
 * Message severities for ILogger.ShowMessage, ordered from Error down to Debug.
 */
namespace Cyvito.Cards
{
    // Уровень сообщения
    public enum MessageLevel
    {
        Error,
        Warning,
        Info,
        Debug
    }
}
