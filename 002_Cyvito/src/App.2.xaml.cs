using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Plugin.Fingerprint;
using Cyvito.Resources;
using Cyvito.Services;
using System.Linq;
using Cyvito.ApiClient;
using Cyvito.ApiModel;
using Cyvito.Services.Api;
using Cyvito.Services.Nfc;
using Polly.Wrap;
using System.Net.Http;
using Polly;
using Cyvito.Services.Barcode;
using Xamarin.Essentials;
using Microsoft.AppCenter;
using Cyvito.Models;

namespace Cyvito
{
    public partial class App : Application
    {
        /// <summary>
        /// Each service is built on first access and then shared for the life of the process.
        /// Lazy&lt;T&gt; here uses its default thread-safe mode, so concurrent first reads still
        /// get one instance.
        /// </summary>
        private static readonly Lazy<AuthService> _auth = new Lazy<AuthService>(() => new AuthService());

        private static readonly Lazy<LoggingService> _log = new Lazy<LoggingService>(() => new LoggingService());

        private static readonly Lazy<NavigationService> _nav = new Lazy<NavigationService>(() => new NavigationService());

        private static readonly Lazy<BarcodeService> _barcodeService = new Lazy<BarcodeService>(() => new BarcodeService());

        private static readonly Lazy<ClientApiService> _clientService = new Lazy<ClientApiService>(() => new ClientApiService());

        private static readonly Lazy<RoamingApiService> _roamingService = new Lazy<RoamingApiService>(() => new RoamingApiService());

        private static readonly Lazy<VersionApiService> _versionService = new Lazy<VersionApiService>(() => new VersionApiService());

        private static readonly Lazy<RegionApiService> _regionService = new Lazy<RegionApiService>(() => new RegionApiService());

        private static readonly Lazy<MessageBoxService> _messageBox = new Lazy<MessageBoxService>(() => new MessageBoxService());

        private static readonly Lazy<SettingService> _settings = new Lazy<SettingService>(() => new SettingService());

        private static readonly Lazy<INfcReader> _nfcReader = new Lazy<INfcReader>(() => DependencyService.Get<INfcReader>());

        public static Random Rand { get; } = new Random();

        /// <summary>
        /// Matches the installed package ID exactly. First() throws if nothing matches, so every
        /// shipped package ID must appear in Constants.MobileApplications; if two match, the
        /// earlier entry wins.
        /// </summary>
        private static readonly Lazy<MobileApp> _currentMobileApp = new Lazy<MobileApp>(
            () => Constants.MobileApplications.Where(
                x => x.PackageName == AppInfo.PackageName).First()
            );
    }
}
