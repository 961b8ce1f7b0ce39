/*
 * Single-method abstraction whose implementations hide the keyboard on request.
 */
namespace Cyvito.Services
{
    public interface IKeyboardHelper
    {
        void HideKeyboard();
    }
}
