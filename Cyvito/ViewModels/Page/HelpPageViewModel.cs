/*
 * View model for a help page. The constructor sets the title and four navigation commands. Init
 * fetches three URLs from the roaming service in parallel, shows a link only when its URL is
 * non-empty, and builds that link's command to open the URL with the system launcher. The
 * visibility flags and link commands raise change notifications, so a bound view updates once Init
 * finishes. Until Init runs, the three link commands are null and every flag is false.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Cyvito.Resources;
using Cyvito.ViewModels.Abstract;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Page
{
    /// <summary>
    /// View model for Help page
    /// </summary>
    public class HelpPageViewModel : PageViewModel
    {
        /// <summary>
        /// These stay null unless Init finds a matching URL, so a view bound to a hidden link's
        /// command gets no action.
        /// </summary>
        private ICommand _publicOfferLinkCommand;
        private ICommand _policyLinkTextCommand;
        private ICommand _mobilePublicOfferLinkCommand;
        private bool _publicOfferLinkIsVisible;
        private bool _policyLinkTextIsVisible;
        private bool _mobilePublicOfferLinkIsVisible;

        public ICommand HowToCommand { get; }

        public ICommand PublicOfferLinkCommand
        {
            get => _publicOfferLinkCommand;
            set
            {
                // The Equals guard skips the notification when the same instance is assigned
                // again.
                if (Equals(_publicOfferLinkCommand, value)) return;
                _publicOfferLinkCommand = value;
                OnPropertyChanged();
            }
        }

        public ICommand PolicyLinkTextCommand
        {
            get => _policyLinkTextCommand;
            set
            {
                if (Equals(_policyLinkTextCommand, value)) return;
                _policyLinkTextCommand = value;
                OnPropertyChanged();
            }
        }


        public ICommand MobilePublicOfferLinkCommand
        {
            get => _mobilePublicOfferLinkCommand;
            set
            {
                if (Equals(_mobilePublicOfferLinkCommand, value)) return;
                _mobilePublicOfferLinkCommand = value;
                OnPropertyChanged();
            }
        }

        public ICommand ServicesCommand { get; }

        public ICommand HelpdeskCommand { get; }

        public ICommand AboutCommand { get; }

        public bool PublicOfferLinkIsVisible
        {
            get => _publicOfferLinkIsVisible;
            set
            {
                if (_publicOfferLinkIsVisible == value) return;
                _publicOfferLinkIsVisible = value;
                OnPropertyChanged();
            }
        }

        public bool PolicyLinkTextIsVisible
        {
            get => _policyLinkTextIsVisible;
            set
            {
                if (_policyLinkTextIsVisible == value) return;
                _policyLinkTextIsVisible = value;
                OnPropertyChanged();
            }
        }

        public bool MobilePublicOfferLinkIsVisible
        {
            get => _mobilePublicOfferLinkIsVisible;
            set
            {
                if (_mobilePublicOfferLinkIsVisible == value) return;
                _mobilePublicOfferLinkIsVisible = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Read from App.Auth on every get with no change notification, so a bound view does not
        /// see later changes in authorization.
        /// </summary>
        public bool IsAuthorized => App.Auth.IsAppAuthorized;

        public HelpPageViewModel() : base()
        {
            PageTitle = LocalizationString.Common_Help;

            // Navigation commands are created once here and their properties are get-only, so they
            // never change after construction.
            HowToCommand = new Command(async () => await App.Nav.GoToTutorialPage());
            ServicesCommand = new Command(async () => await App.Nav.GoToServicesPage());
            HelpdeskCommand = new Command(async () => await App.Nav.GoToFeedbackPage());
            AboutCommand = new Command(async () => await App.Nav.GoToAboutPage());

        }

        public override async Task<bool> Init()
        {
            // Returns early when the base Init reports failure, which leaves all links hidden and
            // their commands null.
            if (!await base.Init())
                return false;
            // Captured by the background lambda and later by each link command. Index 0 is the
            // public offer, 1 the privacy policy and 2 the mobile public offer, following the list
            // order below.
            string[] urls = null;

            await ExecuteBackgroundActionAsync(async () =>
            {
                // Task.WhenAll returns results in list order, not completion order. If urls stays
                // null, the ?. checks make every flag false.
                urls = await Task.WhenAll(new List<Task<string>> { App.RoamingService.PublicOfferUrl(), App.RoamingService.PrivacyPolicyUrl(), App.RoamingService.MobilePublicOfferUrl() });

                PublicOfferLinkIsVisible = !string.IsNullOrEmpty(urls?[0]);
                PolicyLinkTextIsVisible = !string.IsNullOrEmpty(urls?[1]);
                MobilePublicOfferLinkIsVisible = !string.IsNullOrEmpty(urls?[2]);
            });

            // These checks run after the awaited background action has set the flags. For example,
            // if only the privacy policy URL is non-empty, only PolicyLinkTextCommand is built.
            if (PublicOfferLinkIsVisible)
            {
                PublicOfferLinkCommand = new Command(async () =>
                {
                    // Opening the URL goes through the same background-action wrapper used for
                    // loading.
                    await ExecuteBackgroundActionAsync(async () => { await Launcher.OpenAsync(urls?[0]); });
                });
            }

            if (PolicyLinkTextIsVisible)
            {
                PolicyLinkTextCommand = new Command(async () =>
                {
                    await ExecuteBackgroundActionAsync(async () => { await Launcher.OpenAsync(urls?[1]); });
                });
            }

            if (MobilePublicOfferLinkIsVisible)
            {
                MobilePublicOfferLinkCommand = new Command(async () =>
                {
                    await ExecuteBackgroundActionAsync(async () => { await Launcher.OpenAsync(urls?[2]); });
                });
            }

            return true;
        }
    }
}
