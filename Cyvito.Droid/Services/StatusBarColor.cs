/*
 * Sets the status bar colour on MainActivity from a colour string, on Lollipop and later only.
 */
using Android.OS;
using Cyvito.Services;
using Xamarin.Forms;

namespace Cyvito.Droid.Services
{
    public class StatusBarColor :  IStatusBarColor
    {
        public void SetStatusBarColor(string color)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                var mainActivity = MainActivity.Instance;

                // Window changes must run on the UI thread. With no MainActivity instance, the
                // call does nothing.
                mainActivity?.RunOnUiThread(() =>
                {
                    mainActivity.Window.SetStatusBarColor(Android.Graphics.Color.ParseColor(color));
                });
            }
        }
    }
}
