/*
 * Shows a message as either a long or a short toast alert.
 */
namespace Cyvito.Services
{
    public interface IToastMessage
    {
        void LongAlert(string message);
        void ShortAlert(string message);
    }
}
