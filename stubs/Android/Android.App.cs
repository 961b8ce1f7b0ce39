// Stand-in for the Android.App types of Mono.Android that Cyvito.Droid and its MainActivity use. An
// activity's lifecycle is run by ActivityThread (ActivityThread.cs); notifications are printed
// and kept in NotificationManager.Shown.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public sealed class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }

        public bool MainLauncher { get; set; }

        public bool NoHistory { get; set; }

        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }

        public bool Enabled { get; set; }

        public string Permission { get; set; }
    }

    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) => Actions = actions;

        public string[] Actions { get; }

        public string[] Categories { get; set; }
    }

    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name) => Name = name;

        public string Name { get; }

        public string Resource { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    public class Activity : ContextWrapper
    {
        public Intent Intent { get; internal set; }

        // No view has the input focus on the headless host.
        public View CurrentFocus => null;

        public Window Window { get; } = new Window();

        public void RunOnUiThread(Action action)
        {
            var looper = ActivityThread.Current.Looper;
            if (looper.IsCurrentThread)
                action();
            else
                looper.Post(action);
        }

        // The document picker (DocumentsUI.cs) answers a request for content.
        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
            ActivityThread.Current.StartActivity(intent);
            if (DocumentsUI.Answers(intent, out var result, out var data) || Android.Gms.Auth.Api.Phone.SmsRetriever.Answers(intent, out result, out data))
                ActivityThread.Current.Looper.Post(() => OnActivityResult(requestCode, result, data));
        }

        public virtual void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        internal void PerformCreate() => OnCreate(null);

        internal void PerformStart() => OnStart();

        internal void PerformResume() => OnResume();

        internal void PerformPause() => OnPause();

        internal void PerformStop() => OnStop();

        internal void PerformDestroy() => OnDestroy();
    }

    public class Application : ContextWrapper
    {
        readonly PackageInfo package;

        public Application(PackageInfo package) => this.package = package;

        public static Context Context { get; internal set; }

        public override string PackageName => package.PackageName;

        public override PackageManager PackageManager => new PackageManager(package);

        public override ContentResolver ContentResolver { get; } = new ContentResolver();
    }

    public class Service : ContextWrapper
    {
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000
    }

    public sealed class PendingIntent : Java.Lang.Object
    {
        PendingIntent()
        {
        }

        /// <summary>
        /// Every argument is ignored and the result carries no intent here, unlike Android, where
        /// the pending intent wraps the given intent so that tapping the notification starts it.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent();
    }

    [Flags]
    public enum NotificationDefaults
    {
        Sound = 1,
        Vibrate = 2
    }

    public class Notification : Java.Lang.Object
    {
        public NotificationDefaults Defaults { get; set; }

        public string Title { get; internal set; }

        public string Text { get; internal set; }

        public abstract class Style : Java.Lang.Object
        {
        }

        public class BigTextStyle : Style
        {
            /// <summary>
            /// The text is dropped here, unlike Android, where BigText sets the expanded body of
            /// the notification.
            /// </summary>
            public BigTextStyle BigText(string cs) => this;

            public BigTextStyle SetSummaryText(string cs) => this;
        }

        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();

            public Builder(Context context)
            {
            }

            public Builder(Context context, string channelId)
            {
            }

            /// <summary>
            /// In this builder, the content intent, small icon, colour, auto-cancel flag and style
            /// are all ignored, and only title and text are kept. On Android, each of them is
            /// stored in the built notification.
            /// </summary>
            public Builder SetContentIntent(PendingIntent intent) => this;

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            public Builder SetSmallIcon(int icon) => this;

            public Builder SetColor(int argb) => this;

            public Builder SetAutoCancel(bool autoCancel) => this;

            public Builder SetStyle(Style style) => this;

            public Notification Build() => notification;
        }
    }

    public sealed class NotificationManager : Java.Lang.Object
    {
        NotificationManager()
        {
        }

        public static NotificationManager FromContext(Context context) => new NotificationManager();

        // Every notification the app posted, in order.
        public static readonly List<Notification> Shown = new List<Notification>();

        public void Notify(int id, Notification notification)
        {
            Console.WriteLine($"notification {id}: {notification.Title}: {notification.Text}");
            lock (Shown)
                Shown.Add(notification);
        }
    }
}
