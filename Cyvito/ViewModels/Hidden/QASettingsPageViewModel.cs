/*
 * Backs a hidden QA settings page where a tester picks the API environment, the ZXing barcode
 * format and, when the app is authorized, the home region. It also copies the stored barcode,
 * opens directions in a transit app and navigates to the logs and test pages. Init fills the
 * pickers from Constants.Environments, the BarcodeFormat enum and the roaming service. Selection
 * changes then arrive through the Selected...Changed commands, whose handlers ignore calls before
 * IsInitialized is set and calls with no selection. The endpoint properties write each non-empty
 * value straight into App.Settings, so assigning them also stores them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Cyvito.ApiModel.Roaming;
using Cyvito.Helpers;
using Cyvito.Models;
using Cyvito.Resources;
using Cyvito.Services;
using Cyvito.ViewModels.Abstract;
using Xamarin.Essentials;
using Xamarin.Forms;
using ZXing;
using Region = Cyvito.ApiModel.Roaming.Region;

namespace Cyvito.ViewModels.Hidden
{
    public class QASettingsPageViewModel : PageViewModel
    {
        public QASettingsPageViewModel ()
        {
            PageTitle = "QASettingsPage";

            // The brackets make the stored value's bounds visible, so a value with a trailing
            // space shows as "[12 ]".
            BarcodeStr = "[" + App.Settings.Barcode + "]";

            SelectedBarcodeChanged = new Command (SelectedBarcodeChangedHandler);
            SelectedEnvironmentChanged = new Command (SelectedEnvironmentChangedHandler);
            SelectedRegionChanged = new Command (SelectedRegionChangedHandler);

            BarcodeCommand = new Command (
                async () => {
                    // Copies BarcodeStr as displayed, brackets included.
                    await Clipboard.SetTextAsync (BarcodeStr);
                }
            );
            // Each Transitapp command opens a fixed directions link through Launcher; any failure
            // to open it, such as no app handling the link, shows an alert.
            TransitappCommand1 = new Command (
                async () => {
                    try {
                        await Launcher.OpenAsync (@"transit://directions?from=Berri-UQAM&to=100%20Sample%20Street");
                    }
                    catch {
                        await App.MessageBox.DisplayAlertAsync (null, "app not found", "ok");
                    }
                }
            );
            TransitappCommand2 = new Command (
                async () => {
                    try {
                        await Launcher.OpenAsync (@"transit://directions?from=38.898280862062315,-77.0083236694336&to=38.89744587262311,-77.00643539428711");
                    }
                    catch {
                        await App.MessageBox.DisplayAlertAsync (null, "app not found", "ok");
                    }
                }
            );
            TransitappCommand3 = new Command (
                async () => {
                    try {
                        await Launcher.OpenAsync (@"transit://directions?from=38.898,-77.0083&to=38.8974,-77.0064");
                    }
                    catch {
                        await App.MessageBox.DisplayAlertAsync (null, "app not found", "ok");
                    }
                }
            );
        }

        /// <summary>
        /// Returns false when base initialization fails. Otherwise it fills the environment and
        /// barcode pickers and the endpoint fields. Regions are loaded only for an authorized app.
        /// </summary>
        public override async Task<bool> Init ()
        {
            if (!await base.Init ()) {
                return false;
            }

            // Names follow the order of Constants.Environments, so an index into EnvNames is also
            // an index into that list.
            EnvNames = Constants.Environments.Select ((x) => x.Name).ToList ();

            // Setting -1 first forces the next assignment to count as a change, because the setter
            // skips equal values. PropertyChanged therefore fires even when the stored
            // environment's index matches the old one.
            SelectedEnvIndex = -1;
            SelectedEnvIndex = EnvNames.IndexOf (App.Settings.Env ?? "");

            var env = Constants.Environments[SelectedEnvIndex];
            // Custom takes its endpoints from stored settings and is editable; any other
            // environment uses its built-in values and is read-only. Because the setters store
            // non-empty values, this branch also writes a preset's values into App.Settings.
            if (env.Name == "Custom") {
                DefaultRegionID = App.Settings.DefaultRegionID;
                RoamingApi = App.Settings.RoamingApi;
                VersionApi = App.Settings.VersionApi;
                RegionApi = App.Settings.RegionApi;
                IsEnvReadOnly = false;
            } else {
                DefaultRegionID = env.DefaultRegionID;
                RoamingApi = env.RoamingApi;
                VersionApi = env.VersionApi;
                RegionApi = env.RegionApi;
                IsEnvReadOnly = true;
            }

            BarcodeFormats = Enum.GetNames (typeof (BarcodeFormat)).ToList ();

            SelectedBarcodeIndex = -1;
            // The stored format's enum name selects the index, with the same -1 reset as the
            // environment picker.
            SelectedBarcodeIndex = BarcodeFormats.IndexOf ($"{App.Settings.BarcodeFormat}");

            if (App.Auth.IsAppAuthorized) {
                Regions = (await App.RoamingService.GetRegionList ()).ToList ();

                // The region whose RgnId equals the user's home region, or null when none matches.
                SelectedRegion = Regions.Where (
                    (x) => x.RgnId == App.Auth.RoamingData.HomeReg
                ).FirstOrDefault ();
            }

            return true;
        }


        /// <summary>
        /// async void because a command invokes it. The checks skip picker changes made before
        /// initialization and cleared selections.
        /// </summary>
        private async void SelectedEnvironmentChangedHandler ()
        {
            if (!IsInitialized || SelectedEnvIndex == -1) {
                return;
            }

            // The "-" entries only separate groups of the list; they are no environment.
            if (string.IsNullOrEmpty (EnvNames[SelectedEnvIndex]) || EnvNames[SelectedEnvIndex] == "-") {
                return;
            }

            // base.Init is awaited again here, and its result is ignored.
            await base.Init ();

            // The API client and login data are reset before the equality check below, so
            // reselecting the stored environment still drops both.
            App.ApiClient = null;
            App.Auth.RoamingData = new CheckLoginAppResponse ();

            var env = Constants.Environments.Where ((x) => x.Name == EnvNames[SelectedEnvIndex]).FirstOrDefault ();
            // The stored environment is unchanged, so settings and caches are left alone.
            if (App.Settings.Env == env.Name) {
                return;
            }

            IsBusy = true;

            // Clearing runs before the new name is written, so the environment name survives the
            // clear. At this point the endpoint fields still hold the previous selection's values,
            // and those are what gets stored.
            App.Settings.Clear ();

            App.Settings.Env = env.Name;
            App.Settings.DefaultRegionID = DefaultRegionID;
            App.Settings.RoamingApi = RoamingApi;
            App.Settings.VersionApi = VersionApi;
            App.Settings.RegionApi = RegionApi;

            CacheService.EmptyAll ();

            // For Custom, the values just stored from the previous selection become the editable
            // starting point. A preset instead overwrites them through the setters, which store
            // each non-empty value again.
            if (env.Name == "Custom") {
                DefaultRegionID = App.Settings.DefaultRegionID;
                RoamingApi = App.Settings.RoamingApi;
                VersionApi = App.Settings.VersionApi;
                RegionApi = App.Settings.RegionApi;
                IsEnvReadOnly = false;
            } else {
                DefaultRegionID = env.DefaultRegionID;
                RoamingApi = env.RoamingApi;
                VersionApi = env.VersionApi;
                RegionApi = env.RegionApi;
                IsEnvReadOnly = true;
            }

            IsBusy = false;
        }
        private void SelectedBarcodeChangedHandler ()
        {
            if (!IsInitialized || SelectedBarcodeIndex == -1) {
                return;
            }

            // Parses the selected name back into the enum; nothing is written when it equals the
            // stored format.
            var selectedBarcode = (BarcodeFormat)Enum.Parse (typeof (BarcodeFormat), BarcodeFormats[SelectedBarcodeIndex]);
            if (selectedBarcode == App.Settings.BarcodeFormat) {
                return;
            }

            App.Settings.BarcodeFormat = selectedBarcode;
        }
        /// <summary>
        /// async void because a command invokes it. It acts only when the app is authorized and a
        /// region is selected.
        /// </summary>
        private async void SelectedRegionChangedHandler ()
        {
            if (!IsInitialized || SelectedRegion == null) {
                return;
            }
            if (App.Auth.IsAppAuthorized) {
                // Choosing the current home region does nothing.
                if (App.Auth.RoamingData.HomeReg == SelectedRegion.RgnId) {
                    return;
                }

                // The server region change runs first, while the old client and login data still
                // exist. After it completes, the client, login data, stored password, registration
                // and fingerprint flags and caches are reset, and then the main menu is rebuilt
                // before returning home.
                await ExecuteBackgroundActionAsync (async () => {
                    await App.RegionService.ChangeRegion (SelectedRegion.RgnId);

                    App.ApiClient = null;
                    App.Auth.RoamingData = new Cyvito.ApiModel.Roaming.CheckLoginAppResponse ();

                    App.Settings.UserPassword = "";
                    App.Settings.IsRegister = false;
                    App.Settings.IsFingerPrint = false;

                    CacheService.EmptyAll ();

                    await App.Nav.InitMainMenu (true);
                    await App.Nav.GoHome ();
                }, null, false);
            }
        }

        #region properties

        private List<string> envNames;
        public List<string> EnvNames {
            get { return envNames; }
            set {
                // Lists compare by reference here, so each new list built by Init raises
                // PropertyChanged.
                if (Equals (EnvNames, value)) {
                    return;
                }

                envNames = value;
                OnPropertyChanged (nameof (EnvNames));
            }
        }
        private int selectedEnvIndex;
        public int SelectedEnvIndex {
            get { return selectedEnvIndex; }
            set {
                if (selectedEnvIndex == value) {
                    return;
                }

                selectedEnvIndex = value;
                OnPropertyChanged (nameof (SelectedEnvIndex));
            }
        }



        private List<string> barcodeFormats;
        public List<string> BarcodeFormats {
            get { return barcodeFormats; }
            set {
                if (Equals (barcodeFormats, value)) {
                    return;
                }

                barcodeFormats = value;
                OnPropertyChanged (nameof (BarcodeFormats));
            }
        }
        private int selectedBarcodeIndex;
        public int SelectedBarcodeIndex {
            get { return selectedBarcodeIndex; }
            set {
                if (selectedBarcodeIndex == value) {
                    return;
                }

                selectedBarcodeIndex = value;
                OnPropertyChanged (nameof (SelectedBarcodeIndex));
            }
        }



        private IList<Region> regions;
        public IList<Region> Regions {
            get { return regions; }
            set {
                if (Equals (regions, value)) {
                    return;
                }

                regions = value;
                OnPropertyChanged (nameof (Regions));
            }
        }


        private Region selectedRegion;
        public Region SelectedRegion {
            get { return selectedRegion; }
            set {
                if (Equals (selectedRegion, value)) {
                    return;
                }

                selectedRegion = value;
                OnPropertyChanged (nameof (SelectedRegion));
            }
        }

        /// <summary>
        /// Read from authorization state each time it is evaluated; no change notification is
        /// raised for it.
        /// </summary>
        public bool IsRegionVisible { get { return App.Auth.IsAppAuthorized; } }

        /// <summary>
        /// Values of zero or less update the field and notify, but they are not written to
        /// settings.
        /// </summary>
        private int defaultRegionID;
        public int DefaultRegionID {
            get { return defaultRegionID; }
            set {
                if (defaultRegionID == value) {
                    return;
                }

                defaultRegionID = value;
                OnPropertyChanged (nameof (DefaultRegionID));
                if (value > 0) {
                    App.Settings.DefaultRegionID = value;
                }
            }
        }

        /// <summary>
        /// A null or empty value is shown but not stored, so clearing the field leaves the stored
        /// endpoint in place; VersionApi and RegionApi follow the same rule.
        /// </summary>
        private string roamingApi;
        public string RoamingApi {
            get { return roamingApi; }
            set {
                if (string.Equals (roamingApi, value, StringComparison.Ordinal)) {
                    return;
                }

                roamingApi = value;
                OnPropertyChanged (nameof (RoamingApi));
                if (!string.IsNullOrEmpty (value)) {
                    App.Settings.RoamingApi = value;
                }
            }
        }

        private string versionApi;
        public string VersionApi {
            get { return versionApi; }
            set {
                if (string.Equals (versionApi, value, StringComparison.Ordinal)) {
                    return;
                }

                versionApi = value;
                OnPropertyChanged (nameof (VersionApi));
                if (!string.IsNullOrEmpty (value)) {
                    App.Settings.VersionApi = value;
                }
            }
        }

        private string regionApi;
        public string RegionApi {
            get { return regionApi; }
            set {
                if (string.Equals (regionApi, value, StringComparison.Ordinal)) {
                    return;
                }

                regionApi = value;
                OnPropertyChanged (nameof (RegionApi));
                if (!string.IsNullOrEmpty (value)) {
                    App.Settings.RegionApi = value;
                }
            }
        }

        /// <summary>
        /// Starts read-only; Init unlocks editing only for the Custom environment.
        /// </summary>
        private bool isEnvReadOnly = true;
        public bool IsEnvReadOnly {
            get { return isEnvReadOnly; }
            set {
                if (isEnvReadOnly == value) {
                    return;
                }

                isEnvReadOnly = value;
                OnPropertyChanged (nameof (IsEnvReadOnly));
            }
        }


        private string barcodeStr;
        public string BarcodeStr {
            get { return barcodeStr; }
            set {
                if (string.Equals (barcodeStr, value, StringComparison.Ordinal)) {
                    return;
                }

                barcodeStr = value;
                OnPropertyChanged (nameof (BarcodeStr));
            }
        }

        /// <summary>
        /// Built in field initializers because they use no instance state and only navigate.
        /// </summary>
        public ICommand LogsCommand { get; } = new Command (
            async () => {
                await App.Nav.GoToLogsPage ();
            });
        public ICommand TestCommand { get; } = new Command (
            async () => {
                await App.Nav.GoToTestPage ();
            });

        /// <summary>
        /// Assigned once in the constructor and read-only, so no change notification is needed.
        /// </summary>
        public ICommand SelectedBarcodeChanged { get; }
        public ICommand SelectedEnvironmentChanged { get; }
        public ICommand SelectedRegionChanged { get; }
        public ICommand BarcodeCommand { get; }
        public ICommand TransitappCommand1 { get; }
        public ICommand TransitappCommand2 { get; }
        public ICommand TransitappCommand3 { get; }

        #endregion
    }
}
