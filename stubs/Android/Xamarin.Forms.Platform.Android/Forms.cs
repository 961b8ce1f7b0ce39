// Stand-in for Xamarin.Forms.Platform.Android's Forms and FormsAppCompatActivity: the headless
// Xamarin.Forms platform. Init must run on the app's main thread (its Looper): it sets
// Device.PlatformServices (RuntimePlatform "Android", BeginInvokeOnMainThread and timers on that
// loop) and Device.Info, and registers the system resources. LoadApplication does a renderer's
// part (Platform.cs). The activity stopped (the user left the app) sends the application Sleep.
using Android.OS;
using Android.Content;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            var looper = Looper.MyLooper() ?? throw new System.InvalidOperationException("Forms.Init must run on the main thread.");
            Device.PlatformServices = new PlatformServices(looper);
            Device.Info = new HeadlessDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        Application application;

        protected void LoadApplication(Application application)
        {
            this.application = application;
            new Platform(application);
            application.SendStart();
        }

        protected override void OnStop()
        {
            base.OnStop();
            application?.SendSleep();
        }
    }
}
