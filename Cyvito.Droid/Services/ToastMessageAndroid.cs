/*
 * Shows short or long Android toasts on the current activity for the app's shared alert interface.
 */
using Android.Widget;
using Cyvito.Services;
using Xamarin.Essentials;

namespace Cyvito.Droid.Services
{
    public class ToastMessageAndroid : IToastMessage
    {
        public void LongAlert(string message) => 
            Toast.MakeText(Platform.CurrentActivity, message, ToastLength.Long).Show();

        public void ShortAlert(string message) => 
            Toast.MakeText(Platform.CurrentActivity, message, ToastLength.Short).Show();
    }
}
