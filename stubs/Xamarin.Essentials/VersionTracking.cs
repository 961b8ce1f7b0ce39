// Stand-in for Xamarin.Essentials.VersionTracking: keeps the versions and builds the app has run
// as, in the preferences.
using System.Linq;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        public static void Track()
        {
            Add("VersionTracking.Versions", AppInfo.VersionString);
            Add("VersionTracking.Builds", AppInfo.BuildString);
        }

        static void Add(string key, string value)
        {
            var list = Preferences.Get(key, "");
            if (!list.Split('|').Contains(value))
                Preferences.Set(key, list.Length == 0 ? value : list + "|" + value);
        }
    }
}
