/*
 * Logging callback that takes a context, a severity level and message text.
 */
namespace Cyvito.Cards
{
    // Интерфейс журнала
    public interface ILogger
    {
        void ShowMessage(LoggerContext context, MessageLevel level, string message);
    }
}
