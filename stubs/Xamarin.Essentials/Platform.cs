// Stand-in for Xamarin.Essentials.Platform (Android): the activity the app runs in.
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        public static Context AppContext => Application.Context;

        public static void Init(Activity activity, Bundle bundle) => CurrentActivity = activity;

        // Permissions are granted without asking (see Permissions), so no request waits for an answer.
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}
