/*
 * Backs the user profile page by setting the localized page title, exposing the personal data
 * through a change-notifying property, and wrapping four navigation actions as commands. The
 * commands open the balance popup or the personal data, concession and notifications pages. Init
 * adds no work of its own and only passes on the base result.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Cyvito.ApiModel.Client;
using Cyvito.Resources;
using Cyvito.ViewModels.Abstract;

using Xamarin.Forms;

namespace Cyvito.ViewModels.Page
{
    public class UserProfilePageViewModel : PageViewModel
    {
        private PersDataResponse persData;
        public PersDataResponse PersData
        {
            get => persData;
            set
            {
                // The static Equals treats two nulls as equal and otherwise uses the response's
                // own equality, so assigning an equal value raises no notification.
                if (Equals(persData, value))
                {
                    return;
                }

                persData = value;
                OnPropertyChanged(nameof(PersData));
            }
        }
        
        public ICommand BalanceCommand { get; }
        public ICommand PersonalDataCommand { get; }
        public ICommand ConsessionCommand { get; }
        public ICommand NotificationsCommand { get; }
        
        /// <summary>
        /// This is evaluated once at construction, so it is true only on Android and never changes
        /// for the view model's lifetime.
        /// </summary>
        public bool IsNotificationsVisible { get; } = Device.RuntimePlatform == Device.Android;

        public UserProfilePageViewModel()
        {
            PageTitle = LocalizationString.Common_Profile;
            
            BalanceCommand = new Command(async () => await App.Nav.ShowBalancePopup());
            PersonalDataCommand = new Command(async () => await App.Nav.GoToPersonalDataPage());
            ConsessionCommand = new Command(async () => await App.Nav.GoToConsessionPage());
            NotificationsCommand = new Command(async () => await App.Nav.GoToNotificationsPage());
        }

        /// <summary>
        /// Returns false when base initialization fails and true otherwise, which gives the same
        /// result as returning the base value directly.
        /// </summary>
        public override async Task<bool> Init()
        {
            if (!await base.Init())
            {
                return false;
            }

            return true;
        }
    }
}
