/*
 * Backs the about screen: the constructor builds the title, company, version and install-id
 * strings, and Init fetches four document URLs together and creates a launch command for each
 * non-empty one. Each command setter also raises change notifications for the matching
 * Is...Visible flag, so bound links stay hidden until Init assigns their commands. Init must run
 * after construction; until then all four commands are null. Tapping the logo ten times opens the
 * QA settings page.
 */
using Cyvito.Helpers;
using Cyvito.Resources;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Cyvito.ViewModels.Abstract;

namespace Cyvito.ViewModels.Page
{
    public class AboutPageViewModel : PageViewModel
    {
        #region PUBLIC PROPERTIES
        public string Version { get; }
        public string InstallId { get; }
        public string AppTitle { get; }
        public string CompanyName { get; }
        /// <summary>
        /// These flags are computed from their commands and have no setters, so the command setters
        /// raise their change notifications.
        /// </summary>
        public bool IsMobilePublicOfferVisible => MobilePublicOfferPageCommand != null;
        public bool IsWhatsNewVisible => WhatsNewPageCommand != null;
        public bool IsPolicyVisible => PolicyPageCommand != null;
        public bool IsPublicOfferVisible => PublicOfferPageCommand != null;

        /// <summary>
        /// Created once per instance; unlike the link commands, this navigation is not wrapped in
        /// ExecuteBackgroundActionAsync.
        /// </summary>
        public ICommand TutorialPage { get; } = new Command(async () =>
        {
            await App.Nav.GoToTutorialPage();
        });
        #endregion

        #region COMMANDS

        ICommand publicOfferPageCommand;
        public ICommand PublicOfferPageCommand
        {
            get => publicOfferPageCommand;
            private set
            {
                // Assigning the same command again returns early and raises no notifications.
                if (Equals(publicOfferPageCommand, value))
                    return;

                publicOfferPageCommand = value;
                // Raised here because IsPublicOfferVisible only reads the field and cannot raise
                // its own notification.
                OnPropertyChanged(nameof(IsPublicOfferVisible));
                OnPropertyChanged(nameof(PublicOfferPageCommand));
            }
        }

        ICommand policyPageCommand;
        public ICommand PolicyPageCommand
        {
            get => policyPageCommand;
            private set
            {
                if (Equals(policyPageCommand, value))
                    return;

                policyPageCommand = value;
                OnPropertyChanged(nameof(IsPolicyVisible));
                OnPropertyChanged(nameof(PolicyPageCommand));
            }
        }

        ICommand mobilePublicOfferPageCommand;
        public ICommand MobilePublicOfferPageCommand
        {
            get => mobilePublicOfferPageCommand;
            private set
            {
                if (Equals(mobilePublicOfferPageCommand, value))
                    return;

                mobilePublicOfferPageCommand = value;
                OnPropertyChanged(nameof(IsMobilePublicOfferVisible));
                OnPropertyChanged(nameof(MobilePublicOfferPageCommand));
            }
        }

        ICommand whatsNewPageCommand;
        public ICommand WhatsNewPageCommand
        {
            get => whatsNewPageCommand;
            private set
            {
                if (Equals(whatsNewPageCommand, value))
                    return;

                whatsNewPageCommand = value;
                OnPropertyChanged(nameof(IsWhatsNewVisible));
                OnPropertyChanged(nameof(WhatsNewPageCommand));
            }
        }

        public ICommand LogoTapped { get; }

        #endregion

        #region CONSTRUCTOR
        public AboutPageViewModel() : base()
        {
            IsCommonHeaderVisible = false;
            IsBottomBarVisible = false;

            AppTitle = App.CurrentMobileApp?.Title;
            // The current local year is placed before the developer name, separated by a space.
            CompanyName = $"{System.DateTime.Now.Year} {App.CurrentMobileApp.AppDeveloperName}";
            // iOS shows the build string and other platforms show the version; the Env suffix
            // follows with no separator.
            Version =
              Device.RuntimePlatform == Device.iOS ?
              LocalizationString.AboutPage_VersionText + " " + AppInfo.BuildString + App.Settings.Env :

              $"{LocalizationString.AboutPage_VersionText} {AppInfo.Version}{App.Settings.Env}";
            InstallId = $"{LocalizationString.AboutPage_InstallIdText1}: {App.Settings.InstallId}";

            LogoTapped = new Command(async () => await LogoTappedHandler());
        }

        public override async Task<bool> Init()
        {
            // If base initialisation fails, no URLs are requested.
            if (!await base.Init())
                return false;

            PageTitle = LocalizationString.AboutPage_Title;

            bool res = true;
            string[] urls = null;
            // Task.WhenAll keeps input order, so index 0 is the public offer, 1 the privacy
            // policy, 2 the mobile public offer and 3 what's new. If the background action reports
            // failure, Init returns false and no command is created.
            if (!await ExecuteBackgroundActionAsync(async () => urls = await Task.WhenAll(new List<Task<string>>
            {
                App.RoamingService.PublicOfferUrl(),
                App.RoamingService.PrivacyPolicyUrl(),
                App.RoamingService.MobilePublicOfferUrl(),
                App.RoamingService.WhatsNewUrl()
            })))
                return false;

            // The null-conditional covers urls never being assigned; a null or empty URL leaves
            // the command null, so its link stays hidden.
            if (!string.IsNullOrEmpty(urls?[0]))
                PublicOfferPageCommand = new Command(async () =>
                {
                    // The lambda captures the urls array and opens the URL through
                    // ExecuteBackgroundActionAsync, ignoring its result.
                    await ExecuteBackgroundActionAsync(async () => await Launcher.OpenAsync(urls[0]));
                });

            if (!string.IsNullOrEmpty(urls?[1]))
                PolicyPageCommand = new Command(async () =>
                {
                    await ExecuteBackgroundActionAsync(async () => await Launcher.OpenAsync(urls[1]));
                });

            if (!string.IsNullOrEmpty(urls?[2]))
                MobilePublicOfferPageCommand = new Command(async () =>
                {
                    await ExecuteBackgroundActionAsync(async () => await Launcher.OpenAsync(urls[2]));
                });

            if (!string.IsNullOrEmpty(urls?[3]))
                WhatsNewPageCommand = new Command(async () =>
                {
                    await ExecuteBackgroundActionAsync(async () => await Launcher.OpenAsync(urls[3]));
                });

            return res;
        }
        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// The count belongs to this view model instance and restarts at zero for a new one.
        /// </summary>
        int LogoTappedCounter = 0;
        private async Task LogoTappedHandler()
        {
            // After the tenth tap, further taps return here, so the alert and navigation happen
            // only once. For example, taps one to nine only raise the count, tap ten shows the
            // alert and then navigates, and tap eleven does nothing.
            if (LogoTappedCounter >= 10)
                return;
            LogoTappedCounter++;

            if (LogoTappedCounter >= 10)
            {
                await App.MessageBox.DisplayAlertAsync("BINGO!", "", "continue");
                await App.Nav.GoToQASettingsPage();
            }
        }

        #endregion
    }
}
