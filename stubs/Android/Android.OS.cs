// Stand-in for the Android.OS types of Mono.Android that Cyvito.Droid uses (Looper is in Looper.cs).
using System.Collections.Generic;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>
        /// A stored string gives null here, unlike Android's Get, which returns it as a Java
        /// object.
        /// </summary>
        public Java.Lang.Object Get(string key) => values.TryGetValue(key, out var value) ? value as Java.Lang.Object : null;

        public Java.Lang.Object GetParcelable(string key) => Get(key);

        internal string GetString(string key) => values.TryGetValue(key, out var value) ? value as string : null;

        internal void Put(string key, object value) => values[key] = value;
    }

    public sealed class PersistableBundle : Java.Lang.Object
    {
    }

    public interface IBinder
    {
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        O = 26,
        Tiramisu = 33
    }

    public static class Build
    {
        public static class VERSION
        {
            // Android 13, as Xamarin.Essentials' DeviceInfo stand-in reports.
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }
}
