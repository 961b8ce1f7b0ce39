/*
 * Hides the soft keyboard for whichever activity is current, and quietly does nothing when there
 * is no activity, no input service or no focused view.
 */
using Android.Content;
using Android.Views.InputMethods;
using Cyvito.Services;
using Xamarin.Essentials;

namespace Cyvito.Droid.Services
{
    public class DroidKeyboardHelper : IKeyboardHelper
    {
        public void HideKeyboard()
        {
            var activity = Platform.CurrentActivity;
            var inputMethodManager = activity?.GetSystemService(Context.InputMethodService) as InputMethodManager;
            // The window token comes from the focused view, so without a focused view there is no
            // window to dismiss the keyboard from.
            if (inputMethodManager != null && activity != null && activity.CurrentFocus != null && activity.CurrentFocus.WindowToken != null)
                inputMethodManager.HideSoftInputFromWindow(activity.CurrentFocus.WindowToken, 0);
        }
    }
}
