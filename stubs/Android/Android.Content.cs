// Stand-in for the Android.Content types of Mono.Android that Cyvito.Droid and its MainActivity use.
// Starting an activity goes to ActivityThread (ActivityThread.cs), which records the intent.
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views.InputMethods;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";

        public virtual string PackageName => Application.Context.PackageName;

        public virtual PackageManager PackageManager => Application.Context.PackageManager;

        public virtual ContentResolver ContentResolver => Application.Context.ContentResolver;

        public virtual void StartActivity(Intent intent) => ActivityThread.Current.StartActivity(intent);

        /// <summary>
        /// Any other service name gives null here, unlike Android, which returns the matching
        /// system service.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name) =>
            name == InputMethodService ? new InputMethodManager() : null;
    }

    public class ContextWrapper : Context
    {
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Exported { get; set; }

        public string Permission { get; set; }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x04000000,
        NewTask = 0x10000000
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        public Intent()
        {
        }

        public Intent(string action) => Action = action;

        public Intent(Context packageContext, System.Type type) => ComponentType = type;

        public string Action { get; private set; }

        // The activity class this intent names, if any.
        public System.Type ComponentType { get; }

        public string Type { get; private set; }

        public ActivityFlags Flags { get; private set; }

        public Android.Net.Uri Data { get; set; }

        public Bundle Extras { get; private set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            (Extras ??= new Bundle()).Put(name, value);
            return this;
        }

        public string GetStringExtra(string name) => Extras?.GetString(name);

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser).PutExtra(ExtraTitle, title);
            chooser.Extras.Put(ExtraIntent, target);
            return chooser;
        }

        public override string ToString() =>
            "Intent { " + string.Join(" ", new (string Name, string Value)[] { ("act", Action), ("typ", Type), ("cmp", ComponentType?.FullName), ("dat", Data?.ToString()) }
                .Where(field => field.Value != null).Select(field => $"{field.Name}={field.Value}")) + " }";
    }

    public class ContentResolver : Java.Lang.Object
    {
        // Opens a file:// URI (what the picture picker stand-in returns).
        public Stream OpenInputStream(Android.Net.Uri uri) => File.OpenRead(new System.Uri(uri.ToString()).LocalPath);
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Portrait = 1
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Signatures = 64
    }

    public class Signature : Java.Lang.Object
    {
        readonly byte[] signature;

        public Signature(byte[] signature) => this.signature = signature;

        public string ToCharsString() => Convert.ToHexString(signature).ToLowerInvariant();
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }

        public string VersionName { get; set; }

        public long LongVersionCode { get; set; }

        // The headless app is not signed.
        public Signature[] Signatures { get; set; } = new Signature[0];
    }

    // Knows the one installed package: the app, as its manifest describes it.
    public class PackageManager : Java.Lang.Object
    {
        readonly PackageInfo package;

        public PackageManager(PackageInfo package) => this.package = package;

        /// <summary>
        /// Here the flags are ignored and Signatures is always returned, while Android fills it
        /// only when signatures are requested. An unknown package throws ArgumentException here,
        /// where Android throws PackageManager.NameNotFoundException.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) =>
            packageName == package.PackageName ? package : throw new ArgumentException($"Package {packageName} is not installed.");
    }
}

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        readonly string uriString;

        Uri(string uriString) => this.uriString = uriString;

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => uriString;
    }
}
