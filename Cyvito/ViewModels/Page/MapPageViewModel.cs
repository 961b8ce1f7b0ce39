namespace Cyvito.ViewModels.Page
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Cyvito.Helpers;
    using Cyvito.Models;
    using Cyvito.Resources;
    using Cyvito.Services;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    public class MapPageViewModel : Abstract.PageViewModel
    {
        private string mapUrl;
        private ICommand navigatingCommand = null;

        public MapPageViewModel()
        {
            this.PageTitle = LocalizationString.MapPage_Title;
            this.IsCommonHeaderVisible = false;
            this.BottomMenuSelectedIndex = 2;

            this.NavigatingCommand = new Command<WebNavigatingEventArgs>(async e =>
            {
                await this.NavigatingHandler(e);
            });
        }

        public override async Task<bool> Init()
        {
            if (await base.Init() == false)
            {
                return false;
            }

            // The result is compared with Granted only, so every other status takes the
            // alert-and-go-home path.
            var status = await PermissionHelper.CheckAndRequestPermissionAsync(new Permissions.LocationWhenInUse());
            if (status != PermissionStatus.Granted)
            {
                await App.MessageBox.DisplayAlertAsync(null, LocalizationString.Permissions_GeoLocation, LocalizationString.Common_Ok);
                await App.Nav.GoHome();
                return false;
            }

            this.OpenMap();

            if (Device.RuntimePlatform == Device.iOS)
            {
                App.Nav.MdPageIsMenuGestureEnabled(false);
            }

            return true;
        }

        public string MapUrl
        {
            get
            {
                return this.mapUrl;
            }

            set
            {
                if (string.Equals(this.mapUrl, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.mapUrl = value;
                this.OnPropertyChanged(nameof(this.MapUrl));
            }
        }

        public ICommand NavigatingCommand
        {
            get
            {
                return this.navigatingCommand;
            }

            set
            {
                if (Equals(this.navigatingCommand, value))
                {
                    return;
                }

                this.navigatingCommand = value;
                this.OnPropertyChanged(nameof(this.NavigatingCommand));
            }
        }

        /// <summary>
        /// Appends the region id and the current culture as query parameters, using '&amp;' when
        /// the base address already has a query. For example, '/map' with HomeReg 5 and culture
        /// en-US becomes '/map?regid=5&amp;lang=en-US', while '/map?z=1' becomes
        /// '/map?z=1&amp;regid=5&amp;lang=en-US'. With no roaming data the region id is left empty
        /// ('regid=&amp;lang=...'). A null or empty base address leaves MapUrl unchanged.
        /// </summary>
        private void OpenMap()
        {
            string mapUrl = App.MapUrl;

            if (string.IsNullOrEmpty(mapUrl))
            {
                return;
            }

            mapUrl += mapUrl.Contains("?") ? "&" : "?";
            mapUrl += string.Format("regid={0}", App.Auth.RoamingData?.HomeReg);
            mapUrl += "&lang=" + App.Settings.CurrentCulture.Name;

            this.MapUrl = mapUrl;
        }

        /// <summary>
        /// Runs for every navigation of the web view; URLs with other schemes are left alone and
        /// load in the web view as usual.
        /// </summary>
        private async Task NavigatingHandler(WebNavigatingEventArgs e)
        {
            if (e == null || string.IsNullOrEmpty(e.Url))
            {
                return;
            }

            if (!string.IsNullOrEmpty(e.Url) && e.Url.ToLower().StartsWith("transit://"))
            {
                e.Cancel = true;

                await this.ExecuteBackgroundActionAsync(async () =>
                {
                    // When no installed app accepts the link, the failure is logged and the
                    // platform's app store page is opened instead. On platforms other than Android
                    // and iOS, nothing further happens.
                    if (!await Launcher.TryOpenAsync(e.Url))
                    {
                        App.Log.LogEvent(LogEvent.TransitApp, new Dictionary<string, string> { { "state", "fail" }, { "url", e.Url } }, "NavigatingHandler");

                        if (Device.RuntimePlatform == Device.Android)
                        {
                            var storeUrl = "https://play.google.com/store/apps/details?id=com.thetransitapp.droid";
                            App.Log.LogEvent(LogEvent.TransitApp, new Dictionary<string, string> { { "state", "store" }, { "url", storeUrl } }, "NavigatingHandler");
                            await Launcher.OpenAsync(storeUrl);
                        }
                        else if (Device.RuntimePlatform == Device.iOS)
                        {
                            var storeUrl = "https://apps.apple.com/us/app/transit-subway-bus-times/id498151501";
                            App.Log.LogEvent(LogEvent.TransitApp, new Dictionary<string, string> { { "state", "store" }, { "url", storeUrl } }, "NavigatingHandler");
                            await Launcher.OpenAsync(storeUrl);
                        }
                    }
                    else
                    {
                        App.Log.LogEvent(LogEvent.TransitApp, new Dictionary<string, string> { { "state", "success" }, { "url", e.Url } }, "NavigatingHandler");
                    }
                });
            }
        }
    }
}
