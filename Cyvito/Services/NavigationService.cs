/*
 * Handles every screen change in the app. Each page is built with a fresh view model, bound to it,
 * and then either installed as the root of a new Detail NavigationPage inside the FlyoutPage or
 * pushed onto the current one. Popups are bound and shown through the community toolkit. Both
 * paths first require internet access unless the view model's class carries OfflineAttribute;
 * otherwise they show an error and fall back to GoHome. InitNavigation must run first, because
 * every helper reads the FlyoutPage from Application.Current.MainPage and its Detail. View models
 * are disposed when their pages leave the stack, and IsOnTop is kept true only for the topmost
 * page.
 */
namespace Cyvito.Services
{
  using System.Collections.Generic;
  using System.Linq;
  using System.Threading.Tasks;

  using Xamarin.CommunityToolkit.Extensions;
  using Xamarin.CommunityToolkit.UI.Views;
  using Xamarin.Essentials;
  using Xamarin.Forms;

  using Cyvito.ApiModel.Client.Parking;
  using Cyvito.Helpers;
  using Cyvito.Models;
  using Cyvito.Pages;
  using Cyvito.Pages.Hidden;
  using Cyvito.Pages.Popup;
  using Cyvito.Resources;
  using Cyvito.ViewModels;
  using Cyvito.ViewModels.Abstract;
  using Cyvito.ViewModels.Hidden;
  using Cyvito.ViewModels.Page;
  using Cyvito.ViewModels.Popup;

  public class NavigationService
  {
    /// <summary>
    /// Resolves to null when MainPage is not a FlyoutPage or its Detail is not a NavigationPage.
    /// Nav and NavStack carry that null along, so a check like NavStack?.Count &gt; 0 then
    /// evaluates to false rather than throwing.
    /// </summary>
    private static NavigationPage NavPage => (Application.Current.MainPage as FlyoutPage)?.Detail as NavigationPage;

    private static INavigation Nav => NavPage?.Navigation;

    private static IReadOnlyList<Page> NavStack => Nav?.NavigationStack;

    #region Pages

    /// <summary>
    /// Pages passed true as isRootPage replace the whole navigation stack with a new Detail. Pages
    /// passed false are pushed on top of whatever is showing.
    /// </summary>
    public async Task GoToAboutPage()
    {
      await BindAndSetPage(new AboutPage(), new AboutPageViewModel(), true).ConfigureAwait(false);
    }

    public async Task GoToAddIdentifierPage()
    {
      await BindAndSetPage(new AddIdentifierPage(), new AddIdentifierPageViewModel(), false).ConfigureAwait(false);
    }

    public async Task GoToBasketPage(HistoryViewModel historyViewModel)
    {
      await BindAndSetPage(new BasketPage(), new BasketPageViewModel(historyViewModel), false).ConfigureAwait(false);
    }

    public async Task GoToChangePaymentSourcePage()
    {
      await BindAndSetPage(new ChangePaymentSourcePage(), new ChangePaymentSourcePageViewModel(), false).ConfigureAwait(false);
    }

    public async Task GoToConsessionPage()
    {
      await BindAndSetPage(new ConsessionPage(), new ConsessionPageViewModel(), false).ConfigureAwait(false);
    }

    public async Task GoToFeedbackPage()
    {
      await BindAndSetPage(new FeedbackPage(), new FeedbackPageViewModel(), true).ConfigureAwait(false);
    }

    public async Task GoToHelpPage()
    {
      await BindAndSetPage(new HelpPage(), new HelpPageViewModel(), true).ConfigureAwait(false);
    }

    /// <summary>
    /// Registered and authorized users land on PayAsYouGoPage and guests on NORRAROTicketsPage.
    /// Anything else, including a registered login that is not authorized, lands on MainPage. All
    /// three targets are root pages, so going home always resets the stack.
    /// </summary>
    public async Task GoHome()
    {
      if (App.Auth.CurrentLoginType == AuthService.LoginType.Registered && App.Auth.IsAppAuthorized)
      {
        await GoToPayAsYouGoPage().ConfigureAwait(false);
      }
      else if (App.Auth.CurrentLoginType == AuthService.LoginType.Guest)
      {
        await GoToNORRAROTicketsPage().ConfigureAwait(false);
      }
      else
      {
        await GoToMainPage().ConfigureAwait(false);
      }
    }

    public async Task GoToHistoryPage()
    {
      await BindAndSetPage(new HistoryPage(), new HistoryPageViewModel(), true).ConfigureAwait(false);
    }

    public async Task GoToIdentifierDetailsPage(SingleIdentifierViewModel identifier)
    {
      await BindAndSetPage(new IdentifierDetailsPage(), new IdentifierDetailsPageViewModel(identifier), false).ConfigureAwait(false);
    }

    public async Task GoToIdentifiersPage()
    {
      await BindAndSetPage(new IdentifiersPage(), new IdentifiersPageViewModel(), true).ConfigureAwait(false);
    }

    public async Task GoToLoginPage()
    {
      await BindAndSetPage(new LoginPage(), new LoginPageViewModel(), false).ConfigureAwait(false);
    }

    public async Task GoToLogsPage()
    {
      await BindAndSetPage(new LogsPage(), new LogsPageViewModel(), false).ConfigureAwait(false);
    }

    public async Task GoToMainPage()
    {
      await BindAndSetPage(new MainPage(), new MainPageViewModel(), true).ConfigureAwait(false);
    }

    public async Task GoToMapPage()
    {
      await BindAndSetPage(new MapPage(), new MapPageViewModel(), true).ConfigureAwait(false);
    }

    public async Task GoToNotificationsPage()
    {
      await BindAndSetPage(new NotificationsPage(), new NotificationsPageViewModel(), true).ConfigureAwait(false);
    }

    public async Task GoToParkingPage()
    {
      await BindAndSetPage(new ParkingPage(), new ParkingPageViewModel(), true).ConfigureAwait(false);
    }

    public async Task GoToParkingPermitDetailsPage(ListParkingPermitResponse item)
    {
      await BindAndSetPage(new ParkingPermitDetailsPage(), new ParkingPermitDetailsPageViewModel(item), false).ConfigureAwait(false);
    }

    public async Task GoToParkingPermitsPage()
    {
      await BindAndSetPage(new ParkingPermitsPage(), new ParkingPermitsPageViewModel(), false).ConfigureAwait(false);
    }

    public async Task GoToPasswordRecoveryPage()
    {
      await BindAndSetPage(new PasswordRecoveryPage(), new PasswordRecoveryPageViewModel(), false).ConfigureAwait(false);
    }

    public async Task GoToPayAsYouGoPage()
    {
      await BindAndSetPage(new PayAsYouGoPage(), new PayAsYouGoPageViewModel(), true).ConfigureAwait(false);
    }

    public async Task GoToPaymentPage()
    {
      await BindAndSetPage(new PaymentPage(), new PaymentPageViewModel(), true).ConfigureAwait(false);
    }

    public async Task GoToPersonalDataPage()
    {
      await BindAndSetPage(new PersonalDataPage(), new PersonalDataPageViewModel(), false).ConfigureAwait(false);
    }

    /// <summary>
    /// idID defaults to 0 when omitted and is handed unchanged to the view model constructor.
    /// </summary>
    public async Task GoToPrivPage(int idID = 0)
    {
      await BindAndSetPage(new PrivPage(), new PrivPageViewModel(idID), false).ConfigureAwait(false);
    }

    public async Task GoToQASettingsPage()
    {
      await BindAndSetPage(new QASettingsPage(), new QASettingsPageViewModel(), true).ConfigureAwait(false);
    }

    public async Task GoToRegisterPage()
    {
      await BindAndSetPage(new RegisterPage(), new RegisterPageViewModel(), false).ConfigureAwait(false);
    }

    public async Task GoToServicesPage()
    {
      await BindAndSetPage(new ServicesPage(), new ServicesPageViewModel(), true).ConfigureAwait(false);
    }

    public async Task GoToSettingsPage()
    {
      await BindAndSetPage(new SettingsPage(), new SettingsPageViewModel(), true).ConfigureAwait(false);
    }

    public async Task GoToTestPage()
    {
      await BindAndSetPage(new TestPage(), new TestPageViewModel(), false).ConfigureAwait(false);
    }

    public async Task GoToTicketDetailsPage(HistoryViewModel history)
    {
      await BindAndSetPage(new TicketDetailsPage(), new TicketDetailsPageViewModel(history), false).ConfigureAwait(false);
    }

    public async Task GoToTicketFeedbackPage(HistoryViewModel historyViewModel)
    {
      await BindAndSetPage(new TicketFeedbackPage(), new TicketFeedbackPageViewModel(historyViewModel), false).ConfigureAwait(false);
    }

    public async Task GoToTutorialPage()
    {
      await BindAndSetPage(new TutorialNewPage(), new TutorialNewPageViewModel(), true).ConfigureAwait(false);
    }

    public async Task GoToUserProfilePage()
    {
      await BindAndSetPage(new UserProfilePage(), new UserProfilePageViewModel(), true).ConfigureAwait(false);
    }

    public async Task GoToVehiclesPage()
    {
      await BindAndSetPage(new VehiclesPage(), new VehiclesPageViewModel(), false).ConfigureAwait(false);
    }

    public async Task GoToNORRAROTicketsPage()
    {
      await BindAndSetPage(new NORRAROTicketsPage(), new NORRAROTicketsPageViewModel(), true).ConfigureAwait(false);
    }

    public async Task GoToNORRAROTicketDetailPage(TicketViewModel ticket)
    {
      // Ticket is assigned through the object initializer, so it is set only after the view
      // model's constructor has finished.
      NORRAROTicketDetailPageViewModel vm = new NORRAROTicketDetailPageViewModel()
      {
        Ticket = ticket
      };

      await BindAndSetPage(new NORRAROTicketDetailPage(), vm, false).ConfigureAwait(false);
    }

    public async Task GoToNORRAROBuyTicketPage()
    {
      await BindAndSetPage(new NORRAROBuyTicketPage(), new NORRAROBuyTicketPageViewModel(), true).ConfigureAwait(false);
    }

    #endregion

    #region Popups

    public async Task ShowAddVehiclePopup()
    {
      // The popup's result is discarded. The method completes once ShowPopupAsync returns, which
      // happens when the popup is dismissed.
      _ = await BindAndSetPopup(new AddVehiclePopup(), new AddVehiclePopupViewModel()).ConfigureAwait(false);
    }

    public async Task ShowBalancePopup()
    {
      _ = await BindAndSetPopup(new BalancePopup(), new BalancePopupViewModel()).ConfigureAwait(false);
    }

    public async Task ShowChangeEmailPopup()
    {
      _ = await BindAndSetPopup(new ChangeEmailPopup(), new ChangeEmailPopupViewModel()).ConfigureAwait(false);
    }

    public async Task ShowChangeLanguagePopup()
    {
      _ = await BindAndSetPopup(new ChangeLanguagePopup(), new ChangeLanguagePopupViewModel()).ConfigureAwait(false);
    }

    public async Task ShowChangePasswordPopup()
    {
      _ = await BindAndSetPopup(new ChangePasswordPopup(), new ChangePasswordPopupViewModel()).ConfigureAwait(false);
    }

    public async Task ShowChangePushSettingsPopup()
    {
      _ = await BindAndSetPopup(new PushSettingsPopup(), new PushSettingsPopupViewModel()).ConfigureAwait(false);
    }

    public async Task ShowChangeThemePopup()
    {
      _ = await BindAndSetPopup(new ChangeThemePopup(), new ChangeThemePopupViewModel()).ConfigureAwait(false);
    }

    public async Task ShowCloseAccountPopup()
    {
      _ = await BindAndSetPopup(new CloseAccountPopup(), new CloseAccountPopupViewModel()).ConfigureAwait(false);
    }

    public async Task ShowFingerPrintPopup()
    {
      _ = await BindAndSetPopup(new FingerprintPopup(), new FingerprintPopupViewModel()).ConfigureAwait(false);
    }

    public async Task ShowFinishPasswordRecoveryPopup(string code, string phone, string newPassword)
    {
      FinishPasswordRecoveryPopupViewModel vm = new FinishPasswordRecoveryPopupViewModel()
      {
        Code = code,
        Phone = phone,
        NewPassword = newPassword
      };
      _ = await BindAndSetPopup(new FinishRegistrationPopup(), vm).ConfigureAwait(false);
    }

    public async Task ShowFinishRegistrationPopup(string code, string phone, string password, int regionId, string email, string name, string surname)
    {
      FinishRegistrationPopupViewModel vm = new FinishRegistrationPopupViewModel()
      {
        Code = code,
        Phone = phone,
        Password = password, 
        RegionId = regionId, 
        Email = email, 
        Name = name, 
        Surname = surname
      };
      _ = await BindAndSetPopup(new FinishRegistrationPopup(), vm).ConfigureAwait(false);
    }

    /// <summary>
    /// The identifier type chosen by the caller is stored on the view model as SelectedMedium.
    /// </summary>
    public async Task ShowNFCReadingPopup(int SelectedIdentifierType)
    {
      NFCReadingPopupViewModel vm = new NFCReadingPopupViewModel()
      {
        SelectedMedium = SelectedIdentifierType
      };

      _ = await BindAndSetPopup(new NFCReadingPopup(), vm).ConfigureAwait(false);
    }

    /// <summary>
    /// The parking id is passed to the view model constructor.
    /// </summary>
    public async Task ShowProlongParkingPopup(int prkId)
    {
      _ = await BindAndSetPopup(new ProlongParkingPopup(), new ProlongParkingPopupViewModel(prkId)).ConfigureAwait(false);
    }

    public async Task ShowStartParkingPopup()
    {
      _ = await BindAndSetPopup(new StartParkingPopup(), new StartParkingPopupViewModel()).ConfigureAwait(false);
    }

    #endregion

    /// <summary>
    /// Shared by every GoTo method. The order is: reject a duplicate push, check connectivity,
    /// stamp IsRoot and home-button visibility on the view model, bind it, refresh the flyout menu,
    /// then either replace the Detail or push.
    /// </summary>
    private async Task BindAndSetPage(Page page, PageViewModel vm, bool isRootPage)
    {
      // Root pages skip the duplicate check, so choosing the current root again rebuilds it with a
      // new view model.
      if (!isRootPage)
      {
        // Do not represent a page with same type in stack:
        if (NavStack?.Count > 0 && NavStack.Last().GetType() == page.GetType())
        {
          // The freshly created view model is disposed because its page will never be shown. Only
          // the topmost page is compared, so the same page type lower in the stack does not block
          // the push.
          vm?.Dispose();
          return;
        }
      }

      // A false result means the device has no internet access and the view model's class lacks
      // OfflineAttribute. The unused view model is disposed, an error is shown, and the user is
      // sent home.
      if (!CheckOffline(vm))
      {
        vm?.Dispose();
        await App.MessageBox.ShowErrorMessage(LocalizationString.CommonHeader_ConnectionErrorString, LocalizationString.CommonHeader_ConnectionErrorStringDetails).ConfigureAwait(false);
        await GoHome().ConfigureAwait(false);
        return;
      }

      // The home button is hidden only on MainPage and PayAsYouGoPage; NORRAROTicketsPage, also a
      // GoHome target, still shows it.
      vm.IsRoot = isRootPage;
      vm.IsHomeButtonVisible = !(page is MainPage) && !(page is PayAsYouGoPage);
      // The binding is set before navigation, so the page already has its view model when it
      // appears.
      page.BindingContext = vm;

      // Refreshes the menu header (region and login identifier) on every page navigation without
      // rebuilding the menu.
      await App.Nav.InitMainMenu().ConfigureAwait(false);

      if (isRootPage)
      {
        await SetDetailPage(page).ConfigureAwait(false);
      }
      else
      {
        await PushAsync(page).ConfigureAwait(false);
      }
    }

    /// <summary>
    /// Applies the same connectivity rule as pages, but there is no duplicate check and no menu
    /// refresh. The popup is shown from the current NavigationPage's INavigation.
    /// </summary>
    private async Task<T> BindAndSetPopup<T>(Popup<T> popup, PopupViewModel vm)
    {
      if (!CheckOffline(vm))
      {
        vm?.Dispose();
        await App.MessageBox.ShowErrorMessage(LocalizationString.CommonHeader_ConnectionErrorString, LocalizationString.CommonHeader_ConnectionErrorStringDetails).ConfigureAwait(false);
        await GoHome().ConfigureAwait(false);
        // Callers get default(T), for example null for a reference result type, when the popup was
        // never shown.
        return default(T);
      }

      popup.BindingContext = vm;
      return await Nav.ShowPopupAsync(popup).ConfigureAwait(false);
    }

    public void InitNavigation()
    {
      // Builds the initial shell: the menu as Flyout and StartPage as the root of the Detail
      // NavigationPage. StartPage bypasses BindAndSetPage, so it gets no connectivity check or
      // menu refresh, and IsRoot is set here directly.
      Application.Current.MainPage = new FlyoutPage
      {
        Flyout = new MainMenuPage
        {
          BindingContext = new MainMenuPageViewModel()
        },
          Detail = new NavigationPage(new StartPage
          {
            BindingContext = new StartPageViewModel
            {
              IsRoot = true
            }
          }),
        IsPresented = false
      };

      // Must come after MainPage is assigned, because NavPage reads it. The handler disposes the
      // view model of each page popped by back navigation.
      NavPage.Popped += PoppedHandler;

      // Marks the StartPage view model as the top page.
      SetIsOnTop();
    }

    /// <summary>
    /// With two or more pages the top one is popped on the UI thread. When only the root is left,
    /// GoHome rebuilds the stack instead, since a NavigationPage cannot pop its root.
    /// </summary>
    public async Task PopAsync()
    {
      if (NavStack?.Count > 1)
      {
        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
          await Nav.PopAsync().ConfigureAwait(false);
          // Runs after the pop. The Popped handler also calls SetIsOnTop, so the flags end up on
          // the newly exposed page either way.
          SetIsOnTop();
        }).ConfigureAwait(false);
      }
      else
      {
        await GoHome().ConfigureAwait(false);
      }
    }

    private async Task PushAsync(Page page)
    {
      // Stack changes are marshalled to the main thread because they modify live UI.
      await MainThread.InvokeOnMainThreadAsync(async () =>
      {
        await Nav.PushAsync(page);
        SetIsOnTop();
      }).ConfigureAwait(false);

      // Closes the flyout after the push, so a page opened from the menu is not left behind it.
      await MdPageIsMenuPresented(false).ConfigureAwait(false);
    }

    /// <summary>
    /// Replacing the Detail page does not raise Popped for the old stack, so every view model in it
    /// is disposed here. For example, a stack of Main and Basket has both view models disposed
    /// before a new Detail holding only History is installed.
    /// </summary>
    private async Task SetDetailPage(Page page)
    {
      if (NavStack?.Count > 0)
      {
        foreach (var x in NavStack)
        {
          (x.BindingContext as PageViewModel).Dispose();
        }
      }

      // Detaches the handler from the outgoing NavigationPage. Once Detail is replaced, NavPage
      // resolves to the new one, which is subscribed at the end of this method.
      NavPage.Popped -= PoppedHandler;

      await MainThread.InvokeOnMainThreadAsync(async () =>
      {
        if (Application.Current.MainPage is FlyoutPage mainPage)
        {
          // The theme colour is read from application resources on each replacement, so a theme
          // change takes effect on the next root navigation.
          mainPage.Detail = new NavigationPage(page)
          {
            BackgroundColor = (Color)Application.Current.Resources["ThemeMainColor"],
          };
          // Closes the flyout, then marks the new single page as the top page.
          mainPage.IsPresented = false;
          SetIsOnTop();
        }
      }).ConfigureAwait(false);

      NavPage.Popped += PoppedHandler;
    }

    /// <summary>
    /// Inits the main menu.
    /// </summary>
    public async Task InitMainMenu(bool full = false)
    {
      // With full set, the menu page and its view model are rebuilt from scratch. Otherwise the
      // existing menu view model is only updated.
      await MainThread.InvokeOnMainThreadAsync(() =>
      {
        if (Application.Current.MainPage is FlyoutPage mainPage)
        {
          if (full)
          {
            mainPage.Flyout = new MainMenuPage
            {
              BindingContext = new MainMenuPageViewModel()
            };
          }

          if (mainPage.Flyout is MainMenuPage mm)
          {
            if (mm.BindingContext is MainMenuPageViewModel vm)
            {
              vm.CurRegion = App.Auth.RoamingData?.CurRegionName;

              // A ClientLoginId of "phone" or "both" shows the formatted phone number, and "email"
              // puts the email address into PhoneNumber. Any other value leaves the previous text
              // unchanged.
              if (App.Auth.ClientLoginId == "phone" || App.Auth.ClientLoginId == "both")
              {
                vm.PhoneNumber = PhoneHelper.PhoneNumberForUI(App.Settings.CountryCode, App.Settings.UserPhone);
              }
              else if (App.Auth.ClientLoginId == "email")
              {
                vm.PhoneNumber = App.Settings.UserEmail;
              }

              // The flyout is made visible and swipeable only when a MainMenuPage with its view
              // model is found.
              mainPage.Flyout.IsVisible = true;
              mainPage.IsGestureEnabled = true;
            }
          }
        }
      }).ConfigureAwait(false);
    }

    /// <summary>
    /// Sets the gesture flag on the calling thread, whereas MdPageIsMenuPresented marshals its
    /// change to the main thread.
    /// </summary>
    public void MdPageIsMenuGestureEnabled(bool state)
    {
      if (Application.Current?.MainPage is FlyoutPage mdPage)
      {
        mdPage.IsGestureEnabled = state;
      }
    }

    public async Task MdPageIsMenuPresented(bool state)
    {
      Page page = Application.Current?.MainPage;

      if (page is FlyoutPage mdPage)
      {
        await MainThread.InvokeOnMainThreadAsync(() =>
        {
          mdPage.IsPresented = state;
        }).ConfigureAwait(false);
      }
    }

    /// <summary>
    /// The last page on the stack gets IsOnTop = true and all pages below it get false. For a stack
    /// of three, index 2 is marked true and indexes 1 and 0 false.
    /// </summary>
    private void SetIsOnTop()
    {
      if (NavStack?.Count > 0)
      {
        (NavStack.Last().BindingContext as PageViewModel).IsOnTop = true;

        for (var i = NavStack.Count - 2; i >= 0; i--)
        {
          (NavStack[i].BindingContext as PageViewModel).IsOnTop = false;
        }
      }
    }

    /// <summary>
    /// Returns true when navigation may proceed: the device reports NetworkAccess.Internet, or the
    /// view model's class has OfflineAttribute. ConstrainedInternet, Local, None and Unknown all
    /// count as offline.
    /// </summary>
    private static bool CheckOffline(ViewModelBase vm)
    {
      return Connectivity.NetworkAccess == NetworkAccess.Internet || System.Attribute.IsDefined(vm.GetType(), typeof(OfflineAttribute));
    }

    /// <summary>
    /// Raised when the NavigationPage pops a page, whether through the back button or PopAsync. The
    /// popped page's view model is disposed, then the top flag moves to the page now showing.
    /// </summary>
    private void PoppedHandler(object sender, NavigationEventArgs e)
    {
      (e.Page.BindingContext as PageViewModel).Dispose();
      SetIsOnTop();
    }
  }
}
