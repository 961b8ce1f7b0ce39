// Stand-in for Android.App.ActivityThread, the part of Android that runs an app's activities on
// its main thread: it starts each activity the app asks for (only those its manifest declares),
// runs its lifecycle on the main-thread loop, and records every intent the app starts in Intents.
// An intent that names no activity class (a chooser, a settings screen) is recorded and printed;
// no other app runs here to answer it. A service the manifest declares is created when the
// system first binds or starts it; a broadcast goes to a new instance of the receiver it declares
// for the broadcast's action.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    public sealed class ActivityThread
    {
        readonly IReadOnlyDictionary<Type, bool> declaredActivities;
        readonly List<Activity> activities = new List<Activity>();
        readonly Dictionary<Type, Service> services = new Dictionary<Type, Service>();

        // declaredActivities: each activity class of the manifest, and whether it is noHistory.
        public ActivityThread(Looper looper, PackageInfo package, IReadOnlyDictionary<Type, bool> declaredActivities)
        {
            Looper = looper;
            this.declaredActivities = declaredActivities;
            Application.Context = new Application(package);
            Current = this;
        }

        public static ActivityThread Current { get; private set; }

        public Looper Looper { get; }

        // Every intent the app started, in order.
        public List<Intent> Intents { get; } = new List<Intent>();

        // Each service class of the manifest, by the action of its intent filter.
        public Dictionary<string, Type> DeclaredServices { get; } = new Dictionary<string, Type>();

        // The app's service for this action, created at the first bind; on the main thread.
        internal Service BindService(string action)
        {
            var type = DeclaredServices[action];
            if (!services.TryGetValue(type, out var service))
                services[type] = service = (Service)Activator.CreateInstance(type);
            return service;
        }

        // The user leaves the app (Home): its top activity is paused and stopped.
        public void PressHome() => Looper.Post(() =>
        {
            var top = activities.Last();
            top.PerformPause();
            top.PerformStop();
        });

        // Each broadcast receiver class of the manifest, by the action of its intent filter.
        public Dictionary<string, Type> DeclaredReceivers { get; } = new Dictionary<string, Type>();

        // Delivers a broadcast to the app's receiver for its action, on the main thread.
        internal void SendBroadcast(Intent intent) =>
            Looper.Post(() => ((BroadcastReceiver)Activator.CreateInstance(DeclaredReceivers[intent.Action])).OnReceive(Application.Context, intent));

        // Starts the service declared for the action and hands it to call, on the main thread.
        public void StartService(string action, Action<Service> call) =>
            Looper.Post(() => call(BindService(action)));

        public void StartActivity(Intent intent)
        {
            lock (Intents)
                Intents.Add(intent);
            if (intent.ComponentType == null)
            {
                Console.WriteLine($"intent: {intent}");
                return;
            }
            if (!declaredActivities.ContainsKey(intent.ComponentType))
                throw new InvalidOperationException($"Unable to find explicit activity class {intent.ComponentType}; have you declared this activity in your AndroidManifest.xml?");
            Looper.Post(() => Launch(intent));
        }

        void Launch(Intent intent)
        {
            var previous = activities.LastOrDefault();
            previous?.PerformPause();
            var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
            activity.Intent = intent;
            activities.Add(activity);
            activity.PerformCreate();
            activity.PerformStart();
            activity.PerformResume();
            if (previous == null)
                return;
            previous.PerformStop();
            if (declaredActivities[previous.GetType()])
            {
                activities.Remove(previous);
                previous.PerformDestroy();
            }
        }
    }
}
