/*
 * Shows a portrait launcher splash screen, then opens MainActivity. NoHistory removes the splash
 * from the back stack.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using AndroidX.AppCompat.App;

namespace Cyvito.Droid
{
    [Activity(Theme = "@style/MyTheme.Splash", MainLauncher = true, NoHistory = true, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SplashActivity : AppCompatActivity
    {
        static readonly string TAG = "X:" + typeof(SplashActivity).Name;
        public override void OnCreate(Android.OS.Bundle savedInstanceState, Android.OS.PersistableBundle persistentState)
        {
            base.OnCreate(savedInstanceState, persistentState);
        }

        protected override void OnResume()
        {
            base.OnResume();

            // MainActivity is started from a background task each time the splash resumes. The
            // application context is used, so the splash activity itself is not the caller.
            Task startupWork = new Task(() =>
            {
                StartActivity(new Intent(global::Android.App.Application.Context, typeof(MainActivity)));
            });
            startupWork.Start();
        }
    }
}
