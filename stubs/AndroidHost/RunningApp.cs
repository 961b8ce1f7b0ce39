// Stand-in for the Android OS starting the app: reads the app's manifest, starts the activity
// marked MAIN/LAUNCHER (with ActivityThread, which runs each activity's lifecycle and starts what
// it asks for) and runs the main-thread loop (Looper) on its own thread, printing each page as it
// becomes current ("page: StartPage", "popup: ..."). Each launch loads the app's own assemblies
// afresh into their own AssemblyLoadContext, like a new process; everything else (Xamarin.Forms,
// the stand-ins) is shared, so a test can reach the stand-ins' statics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms;
using Platform = Xamarin.Forms.Platform.Android.Platform;

namespace AndroidHost
{
    public sealed class RunningApp
    {
        static readonly string[] AppAssemblies = { "Cyvito", "Cyvito.Droid", "Cyvito.Cards", "Cyvito.ApiClient", "Cyvito.ApiModel" };

        // Loaded with the app's own assemblies: MonkeyCache, and sqlite-net, which keeps the table
        // mappings of the app's types in statics.
        static readonly string[] AppLibraries = { "MonkeyCache", "MonkeyCache.SQLite", "SQLite-net" };
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        readonly List<string> pages = new List<string>();
        readonly List<(string TypeName, TaskCompletionSource<VisualElement> Found)> waiters = new List<(string, TaskCompletionSource<VisualElement>)>();
        readonly TaskCompletionSource exited = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        Thread mainThread;
        Looper looper;
        ActivityThread activityThread;

        RunningApp()
        {
        }

        // The page on top: the current page of the flyout's detail navigation, a modal page, or a popup.
        public VisualElement CurrentPage { get; private set; }

        // The type name of each page as it became current, in order.
        public IReadOnlyList<string> Pages
        {
            get
            {
                lock (waiters)
                    return pages.ToList();
            }
        }

        // Every intent the app started, in order.
        public IReadOnlyList<Intent> Intents
        {
            get
            {
                lock (activityThread.Intents)
                    return activityThread.Intents.ToList();
            }
        }

        // What ended the main-thread loop, if the app crashed.
        public Exception Crash { get; private set; }

        // Launches the app whose assemblies and AndroidManifest.xml are in appDirectory (default: beside the host).
        public static RunningApp Launch(string appDirectory = null)
        {
            appDirectory ??= AppContext.BaseDirectory;
            var manifest = XDocument.Load(Path.Combine(appDirectory, "AndroidManifest.xml"));
            var context = new AppLoadContext(appDirectory);
            var app = new RunningApp();
            var ready = new TaskCompletionSource();
            app.mainThread = new Thread(() => app.Run(context, manifest, ready)) { Name = "main" };
            app.mainThread.Start();
            ready.Task.GetAwaiter().GetResult();
            return app;
        }

        void Run(AppLoadContext context, XDocument manifest, TaskCompletionSource ready)
        {
            using var scope = context.EnterContextualReflection();
            looper = Looper.Prepare();
            Platform.CurrentPageChanged += OnCurrentPageChanged;
            try
            {
                var assemblies = AppAssemblies.Where(context.Contains).Select(name => context.LoadFromAssemblyName(new AssemblyName(name))).ToList();
                Type ActivityClass(XElement activity)
                {
                    var name = (string)activity.Attribute(AndroidNs + "name");
                    return assemblies.Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
                        ?? throw new InvalidOperationException($"Activity class {name} of the manifest not found.");
                }
                var application = manifest.Root.Element("application");
                var activities = application.Elements("activity").ToDictionary(ActivityClass, a => (string)a.Attribute(AndroidNs + "noHistory") == "true");
                var launcher = application.Elements("activity").Single(a =>
                    a.Descendants("action").Any(x => (string)x.Attribute(AndroidNs + "name") == "android.intent.action.MAIN")
                    && a.Descendants("category").Any(x => (string)x.Attribute(AndroidNs + "name") == "android.intent.category.LAUNCHER"));
                var package = new PackageInfo
                {
                    PackageName = (string)manifest.Root.Attribute("package"),
                    VersionName = (string)manifest.Root.Attribute(AndroidNs + "versionName"),
                    LongVersionCode = (long)manifest.Root.Attribute(AndroidNs + "versionCode")
                };
                activityThread = new ActivityThread(looper, package, activities);
                foreach (var service in application.Elements("service"))
                    foreach (var action in service.Descendants("action"))
                        activityThread.DeclaredServices[(string)action.Attribute(AndroidNs + "name")] = ActivityClass(service);
                foreach (var receiver in application.Elements("receiver"))
                    foreach (var action in receiver.Descendants("action"))
                        activityThread.DeclaredReceivers[(string)action.Attribute(AndroidNs + "name")] = ActivityClass(receiver);
                activityThread.StartActivity(new Intent(Android.App.Application.Context, ActivityClass(launcher)));
                ready.SetResult();
                looper.Loop();
            }
            catch (Exception e)
            {
                Crash = e;
                Console.WriteLine($"crash: {e}");
                ready.TrySetException(e);
            }
            finally
            {
                looper.Quit();
                Platform.CurrentPageChanged -= OnCurrentPageChanged;
                exited.SetResult();
            }
        }

        void OnCurrentPageChanged(VisualElement page)
        {
            if (Looper.MyLooper() != looper)
                return;
            var name = page?.GetType().Name;
            Console.WriteLine($"{(page is Page ? "page" : "popup")}: {name}");
            lock (waiters)
            {
                CurrentPage = page;
                pages.Add(name);
                foreach (var waiter in waiters.Where(w => w.TypeName == name).ToList())
                {
                    waiters.Remove(waiter);
                    waiter.Found.SetResult(page);
                }
            }
        }

        // Completes with the page (or popup) once one of that type name is current.
        public async Task<VisualElement> WaitForPage(string typeName, int timeoutSeconds = 30)
        {
            var waiter = (TypeName: typeName, Found: new TaskCompletionSource<VisualElement>(TaskCreationOptions.RunContinuationsAsynchronously));
            lock (waiters)
            {
                if (CurrentPage?.GetType().Name == typeName)
                    return CurrentPage;
                waiters.Add(waiter);
            }
            await Task.WhenAny(waiter.Found.Task, exited.Task, Task.Delay(TimeSpan.FromSeconds(timeoutSeconds)));
            lock (waiters)
                waiters.Remove(waiter);
            if (waiter.Found.Task.IsCompleted)
                return waiter.Found.Task.Result;
            throw new TimeoutException($"No {typeName} became current; pages: {string.Join(", ", Pages)}.", Crash);
        }

        // Runs on the main thread and completes when done (an async function: when its task completes).
        public Task RunAsync(Action action) => RunAsync(() =>
        {
            action();
            return Task.FromResult(true);
        });

        public Task<T> RunAsync<T>(Func<T> func) => RunAsync(() => Task.FromResult(func()));

        public Task RunAsync(Func<Task> func) => RunAsync(async () =>
        {
            await func();
            return true;
        });

        public Task<T> RunAsync<T>(Func<Task<T>> func)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            looper.Post(async () =>
            {
                try
                {
                    done.SetResult(await func());
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            // Nothing more runs on the loop of an app that has ended (or crashed).
            exited.Task.ContinueWith(_ => done.TrySetException(new InvalidOperationException("The app has ended.", Crash)));
            return done.Task;
        }

        // Ends the app as a killed process ends: the main-thread loop stops, nothing more runs on it.
        public void Stop()
        {
            looper.Quit();
            if (Thread.CurrentThread != mainThread)
                mainThread.Join();
        }

        public void WaitForExit() => mainThread.Join();

        sealed class AppLoadContext : AssemblyLoadContext
        {
            readonly string directory;

            public AppLoadContext(string directory) : base("Cyvito launch") => this.directory = directory;

            public bool Contains(string name) => File.Exists(Path.Combine(directory, name + ".dll"));

            protected override Assembly Load(AssemblyName name) =>
                (AppAssemblies.Contains(name.Name) || AppLibraries.Contains(name.Name)) && Contains(name.Name)
                    ? LoadFromAssemblyPath(Path.Combine(directory, name.Name + ".dll"))
                    : null;
        }
    }
}
