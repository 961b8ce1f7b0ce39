/*
 * Serves as the application root, exposing shared services as lazily created static singletons and
 * an API client configured from the selected environment. CurrentEnv re-reads Settings on every
 * access, while ApiClient builds its client from it only once. Lifecycle overrides broadcast
 * start, sleep and resume through MessagingCenter and keep Settings.IsActive in step. OnStart also
 * starts App Center analytics and crash reporting.
 */
using System;
using System.Linq;

using Cyvito.Services;
using Xamarin.Forms;
using Cyvito.ApiClient;
using Xamarin.Essentials;
using Cyvito.Services.Api;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Cyvito.Models;
using Cyvito.Services.Barcode;
using Cyvito.Services.Nfc;
using Cyvito.Helpers;

namespace Cyvito
{
	public partial class App : Application
	{
		static CyvitoApiClient apiClient;
		private static string _mapUrl;

		/// <summary>
		/// Returns the culture name from Settings, re-read on each access.
		/// </summary>
		public static string Lang
		{
			get
			{
				return Settings.CurrentCulture.Name;
			}
		}
		#region Services

		/// <summary>
		/// Each service is constructed on first access to its property; Lazy&lt;T&gt; by default
		/// also guards that first construction across threads.
		/// </summary>
		static readonly Lazy<AuthService> _auth = new Lazy<AuthService>(() => new AuthService());
		public static AuthService Auth
		{
			get { return _auth.Value; }
		}

		static readonly Lazy<LoggingService> _log = new Lazy<LoggingService>(() => new LoggingService());
		public static LoggingService Log
		{
			get { return _log.Value; }
		}

		static readonly Lazy<NavigationService> _nav = new Lazy<NavigationService>(() => new NavigationService());
		public static NavigationService Nav
		{
			get { return _nav.Value; }
		}
		
		static readonly Lazy<BarcodeService> _barcodeService = new Lazy<BarcodeService>(() => new BarcodeService());
		public static BarcodeService BarcodeService
		{
			get { return _barcodeService.Value; }
		}
		static readonly Lazy<ClientApiService> _clientService = new Lazy<ClientApiService>(() => new ClientApiService());
		public static ClientApiService ClientService
		{
			get { return _clientService.Value; }
		}

		static readonly Lazy<RoamingApiService> _roamingService = new Lazy<RoamingApiService>(() => new RoamingApiService());
		public static RoamingApiService RoamingService
		{
			get { return _roamingService.Value; }
		}

		static readonly Lazy<VersionApiService> _versionService = new Lazy<VersionApiService>(() => new VersionApiService());
		public static VersionApiService VersionService
		{
			get { return _versionService.Value; }
		}

		static readonly Lazy<RegionApiService> _regionService = new Lazy<RegionApiService>(() => new RegionApiService());
		public static RegionApiService RegionService
		{
			get { return _regionService.Value; }
		}

		static readonly Lazy<MessageBoxService> _messageBox = new Lazy<MessageBoxService>(() => new MessageBoxService());
		public static MessageBoxService MessageBox
		{
			get { return _messageBox.Value; }
		}

		static readonly Lazy<SettingService> _settings = new Lazy<SettingService>(() => new SettingService());
		public static SettingService Settings
		{
			get { return _settings.Value; }
		}

		public static CyvitoApiClient ApiClient
		{
			get
			{
				// The client is built once and then cached; if CurrentEnv is null it stays null
				// and the next read tries again. Assigning null through the setter makes the next
				// read rebuild it from the current environment.
				if (apiClient == null)
				{
					var env = CurrentEnv;
					if (env != null)
					{
						apiClient = new CyvitoApiClient(env.RoamingApi, new HttpLoggingHandler(null));
						apiClient.VersionApiUrl = env.VersionApi;
						apiClient.RegionApiUrl = env.RegionApi;
					}
				}
				return apiClient;
			}
			set
			{
				apiClient = value;
			}
		}

		/// <summary>
		/// Resolved from DependencyService on first access, and that result, even null, is kept for
		/// the process lifetime.
		/// </summary>
		static readonly Lazy<INfcReader> _nfcReader = new Lazy<INfcReader>(() => DependencyService.Get<INfcReader>());
		public static INfcReader NfcReader
		{
			get { return _nfcReader.Value; }
		}

        public static MobileApp CurrentMobileApp
        {
            get { return _currentMobileApp.Value; }
        }
        #endregion
        public static Env CurrentEnv
        {
            get
            {
                // Matches Settings.Env against the environment names; yields null when no entry
                // matches.
                var env = Constants.Environments.Where(x => x.Name == Settings.Env).FirstOrDefault();
				// For the "Custom" environment, the four Settings values are copied onto the
				// matched entry on every read, so edits to Settings show up here without a
				// restart.
				if (env != null && env.Name == "Custom")
				{
					env.DefaultRegionID = Settings.DefaultRegionID;
					env.RoamingApi = Settings.RoamingApi;
					env.VersionApi = Settings.VersionApi;
					env.RegionApi = Settings.RegionApi;
				}
                return env;
            }
        }

		public static string MapUrl
		{
			get
			{
				return _mapUrl;
			}
			set
			{
				// Null becomes an empty string and every double quote is removed; for example
				// "abc" with surrounding quotes is stored as abc.
				_mapUrl = (value ?? "").Replace("\"",string.Empty);
			}
		}



		public App()
		{
			InitializeComponent();

			// Version history is recorded before navigation is initialised.
			VersionTracking.Track();
			Nav.InitNavigation();
		}
		public static void SetCurrentTheme(Theme theme)
		{
			ThemeHelper.SetCurrentTheme(theme);
		}
		protected override void OnStart()
		{
			base.OnStart();
			// Subscribers are notified before App Center is started.
			MessagingCenter.Send<App>(this, $"{MsgCenterMsg.MSG_APP_ONSTART}");
			AppCenter.Start($"{CurrentMobileApp.AppCenterConnectionString}",
				 typeof(Analytics), typeof(Crashes));
			Settings.IsActive = true;
		}

		protected override void OnSleep()
		{
     		// Unlike OnStart and OnResume, the message and flag change come before the base call.
     		MessagingCenter.Send<App>(this, $"{MsgCenterMsg.MSG_APP_ONSLEEP}");
			Settings.IsActive = false;
			base.OnSleep();
		}

		protected override void OnResume()
		{
			base.OnResume();
			MessagingCenter.Send<App>(this, $"{MsgCenterMsg.MSG_APP_ONRESUME}");
			Settings.IsActive = true;
		}

		/// <summary>
		/// Always true; no condition is checked.
		/// </summary>
		public static bool IsTopupEnabled
		{
			get
			{
				return true;
			}
		}

		public static bool IsServicesEnabled
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Plain flags that other code sets; they default to false until assigned.
		/// </summary>
		public static bool ClientBalanceAvl { get; set; }

		public static bool ClientMediumAvl { get; set; }

		public static bool ClientBonusAvl { get; set; }

		public static bool ClientManTicketAct { get; set; }

		public static bool ClientSplitPayment { get; set; }

	}
}
