// Stand-in for the platform services, device info, ticker and system resources that
// Xamarin.Forms.Platform.Android gives Xamarin.Forms, on a headless host: work for the main thread
// and timers go to the app's Looper; nothing is measured or drawn, and animations end at once
// (the ticker reports system animations off).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    sealed class PlatformServices : IPlatformServices
    {
        readonly Looper looper;

        public PlatformServices(Looper looper) => this.looper = looper;

        public bool IsInvokeRequired => !looper.IsCurrentThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light here, while Xamarin.Forms on Android reports the device's current theme.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => looper.Post(action);

        public void StartTimer(TimeSpan interval, Func<bool> callback) =>
            looper.PostDelayed(() =>
            {
                if (callback())
                    StartTimer(interval, callback);
            }, interval);

        public Ticker CreateTicker() => new HeadlessTicker();

        // Xamarin.Forms' own and the host's assemblies, and those of the app's launch (its load context).
        public Assembly[] GetAssemblies()
        {
            var app = AssemblyLoadContext.CurrentContextualReflectionContext;
            return AssemblyLoadContext.Default.Assemblies
                .Concat(app == null || app == AssemblyLoadContext.Default ? Enumerable.Empty<Assembly>() : app.Assemblies)
                .ToArray();
        }

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        // The sizes Android's default theme gives.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Body => 16,
            NamedSize.Caption => 12,
            NamedSize.Header => 96,
            NamedSize.Subtitle => 16,
            NamedSize.Title => 24,
            _ => 14
        };

        /// <summary>
        /// Every name gives Color.Default here, while Android's platform services resolve known
        /// system color names.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            throw new NotSupportedException("The headless platform loads no images.");

        /// <summary>
        /// Throws here, while the Android platform services give the app its isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() =>
            throw new NotSupportedException("The headless platform loads no images.");

        /// <summary>
        /// Only prints the address, while the Android platform services start an activity to open
        /// it.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine($"open: {uri}");

        public void QuitApplication() => looper.Quit();
    }

    sealed class HeadlessDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// Fixed sizes here, while on Android the device's display supplies them.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    sealed class HeadlessTicker : Ticker
    {
        public override bool SystemEnabled => false;

        protected override void EnableTimer()
        {
        }

        protected override void DisableTimer()
        {
        }
    }

    sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
                Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey, Device.Styles.CaptionStyleKey })
                resources[key] = new Style(typeof(Label));
            return resources;
        }
    }
}
