using Cyvito.Resources;
using Cyvito.Services;
using Cyvito.ViewModels.Abstract;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Page
{
    /// <summary>
    /// The flyout menu. NavigationService.InitMainMenu builds a new one after every login and
    /// logout, so the flags are read once, from the login state at that moment; the region and the
    /// phone or e-mail line are filled in by InitMainMenu.
    /// </summary>
    public class MainMenuPageViewModel : PageViewModel
    {
        public MainMenuPageViewModel()
        {
            IsAuthorized = App.Auth.IsAppAuthorized;
            IsAuthorizedRegistered = IsAuthorized && App.Auth.CurrentLoginType == AuthService.LoginType.Registered;
            // Top-up and cards are features the region's settings switch on for registered users.
            IsTopupEnabled = IsAuthorizedRegistered && App.ClientBalanceAvl;
            IsIDsEnabled = IsAuthorizedRegistered && App.ClientMediumAvl;
            IsLoginVisible = !IsAuthorizedRegistered;
            IsRegisterVisible = !IsAuthorizedRegistered;

            TicketsCommand = new Command(async () => await App.Nav.GoToNORRAROTicketsPage());
            PaymentCommand = new Command(async () => await App.Nav.GoToPaymentPage());
            IdentifiersCommand = new Command(async () => await App.Nav.GoToIdentifiersPage());
            ProfileCommand = new Command(async () => await App.Nav.GoToUserProfilePage());
            HistoryCommand = new Command(async () => await App.Nav.GoToHistoryPage());
            SettingsCommand = new Command(async () => await App.Nav.GoToSettingsPage());
            LoginCommand = new Command(async () => await App.Nav.GoToLoginPage());
            RegisterCommand = new Command(async () => await App.Nav.GoToRegisterPage());
            HelpCommand = new Command(async () => await App.Nav.GoToHelpPage());
            ParkingCommand = new Command(async () => await App.Nav.GoToParkingPage());
            // Logout rebuilds the menu; the user then goes to the home of a signed-out user.
            QuitCommand = new Command(async () =>
            {
                if (!await App.MessageBox.DisplayAlertAsync(LocalizationString.QuitDialog_Title, LocalizationString.QuitDialog_Qestion, LocalizationString.Common_Yes, LocalizationString.Common_No))
                    return;
                await App.Auth.Logout();
                await App.Nav.GoHome();
            });
        }

        public string MenuTitle => LocalizationString.Common_MainMenu;

        string _curRegion;
        public string CurRegion { get => _curRegion; set => SetProperty(ref _curRegion, value); }

        string _phoneNumber;
        public string PhoneNumber { get => _phoneNumber; set => SetProperty(ref _phoneNumber, value); }

        public bool IsAuthorized { get; }
        public bool IsAuthorizedRegistered { get; }
        public bool IsTopupEnabled { get; }
        public bool IsIDsEnabled { get; }
        public bool IsLoginVisible { get; }
        public bool IsRegisterVisible { get; }

        public System.Windows.Input.ICommand PaymentCommand { get; }
        public System.Windows.Input.ICommand IdentifiersCommand { get; }
        public System.Windows.Input.ICommand ProfileCommand { get; }
        public System.Windows.Input.ICommand HistoryCommand { get; }
        public System.Windows.Input.ICommand SettingsCommand { get; }
        public System.Windows.Input.ICommand LoginCommand { get; }
        public System.Windows.Input.ICommand RegisterCommand { get; }
        public System.Windows.Input.ICommand HelpCommand { get; }
        public System.Windows.Input.ICommand QuitCommand { get; }
        public System.Windows.Input.ICommand ParkingCommand { get; }
    }
}
