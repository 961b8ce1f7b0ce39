/*
 * Manages the automatic top-up settings page: whether autopay is on, the balance threshold that
 * triggers it, the top-up amount and the linked card. Init reads the flags and autopay data from
 * the client service, then clears IsDataChanged so that only later edits count as unsaved. Linking
 * a card shows the returned payment form in a web view. NavigatingHandler watches the form's
 * navigations and, after a return or fail page, hides the view and reloads the card details.
 * CardSaveHandler sends the settings or turns autopay off, and NavigatingBack asks before leaving
 * with unsaved changes.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Cyvito.Resources;
using Cyvito.ViewModels.Abstract;
using Cyvito.ApiModel.Client;
using Cyvito.Helpers;


namespace Cyvito.ViewModels.Popup
{
    public class ChangePaymentSourcePageViewModel : PageViewModel
    {
        // PROPERTIES

        private const string successUrl = "/payment/return/";
        private const string failUrl = "/payment/fail/";

        /// <summary>
        /// Set once the web view has reached a return or fail page; the next navigation elsewhere
        /// closes the form.
        /// </summary>
        private bool closeMe;

        /// <summary>
        /// Last autopay data read from the service, refreshed by Init and RefreshCardNum.
        /// </summary>
        private AutopayData autopayData;
        private decimal _balance;
        private decimal _topup;
        private string _cardNum;
        private string _cardType;
        private string _pageSource;
        private bool _isWebViewVisible;
        private bool _isChecked;
        private bool _isShowValidationMessage;
        private bool _isAutoPayAvailable;
        private bool _isDataChanged;
        public ICommand CardAddCommand { get; }
        public ICommand CardRemoveCommand { get; }
        public ICommand SaveCommand { get; }
        public ICommand NavigatingCommand { get; }
        public ICommand Reload { get; }

        public decimal Balance
        {
            get
            {
                return _balance;
            }

            set
            {
                if (Equals(_balance, value))
                    return;

                // Caps the amount and keeps at most two decimals: 12500 becomes 9999, and 25.5
                // formats as "25.5" and parses back unchanged.
                var newValue = value;
                if (newValue > 9999.99M)
                {
                    newValue = 9999M;
                }

                newValue = Decimal.Parse(newValue.ToString("0.##"));

                if (_balance != newValue)
                {
                    SetProperty(ref _balance, newValue);
                    IsDataChanged = true;
                    OnPropertyChanged(nameof(Balance));
                }
                // The validation and enable-state notifications are raised even when the
                // normalized value equals the stored one, so the view re-reads them on every
                // assignment.
                OnPropertyChanged(nameof(IsBalanceValid));
                OnPropertyChanged(nameof(ValidationMessage));
                OnPropertyChanged(nameof(IsSaveEnabled));
                OnPropertyChanged(nameof(FormIsEmpty));
            }
        }
        public decimal Topup
        {
            get
            {
                return _topup;
            }
            set
            {
                if (Equals(_topup, value))
                    return;

                // Applies the same capping and rounding as Balance, so values above 9999.99 are
                // stored as 9999.
                var newValue = value;
                if (newValue > 9999.99M)
                {
                    newValue = 9999M;
                }
                newValue = Decimal.Parse(newValue.ToString("0.##"));

                if (_topup != newValue)
                {
                    SetProperty(ref _topup, newValue);
                    IsDataChanged = true;
                    OnPropertyChanged(nameof(Topup));
                }

                OnPropertyChanged(nameof(IsTopupValid));
                OnPropertyChanged(nameof(ValidationMessage));
                OnPropertyChanged(nameof(IsSaveEnabled));
                OnPropertyChanged(nameof(FormIsEmpty));
            }
        }
        public string CardNum
        {
            get
            {
                return _cardNum;
            }

            set
            {
                if (string.Equals(_cardNum, value, StringComparison.Ordinal))
                    return;
                _cardNum = value;
                OnPropertyChanged(nameof(IsCardValid));
                OnPropertyChanged(nameof(IsSaveEnabled));
                OnPropertyChanged(nameof(CardNum));
            }
        }
        public string CardType
        {
            get
            {
                return _cardType;
            }

            set
            {
                if (string.Equals(_cardType, value, StringComparison.Ordinal))
                    return;
                _cardType = value;
                OnPropertyChanged(nameof(CardType));
            }
        }
        public string PageSource
        {
            get
            {
                return _pageSource;
            }

            set
            {
                if (string.Equals(_pageSource, value, StringComparison.Ordinal))
                    return;
                _pageSource = value;
                OnPropertyChanged(nameof(PageSource));
            }
        }

        public string ValidationMessage
        {
            get
            {
                // Reading the message turns ShowValidationMessage on once autopay is checked and
                // either amount is non-zero; nothing here turns it off again.
                if (!FormIsEmpty && IsChecked)
                {
                    ShowValidationMessage = true;                   
                }
                // The threshold error takes priority; the top-up error appears only when the
                // threshold is valid.
                if (!IsBalanceValid)
                {
                    return LocalizationString.PaymentSource_BalanceError;
                }
                else if (!IsTopupValid)
                {
                    return LocalizationString.PaymentSource_TopupError;
                }
                return null;
            }
        }
        public bool IsWebViewVisible
        {
            get
            {
                return _isWebViewVisible;
            }
            set
            {
                if (_isWebViewVisible == value)
                    return;

                _isWebViewVisible = value;
                OnPropertyChanged(nameof(IsWebViewVisible));
            }
        }


        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }

            set
            {
                if (_isChecked == value)
                    return;

                // Marks the form dirty on every real toggle, so switching back to the original
                // value still counts as a change.
                IsDataChanged = true;

                SetProperty(ref _isChecked, value);

                OnPropertyChanged(nameof(ValidationMessage));
                OnPropertyChanged(nameof(IsBalanceEnabled));
                OnPropertyChanged(nameof(IsTopupEnabled));
                OnPropertyChanged(nameof(IsSaveEnabled));
            }
        }
        public bool IsBalanceValid => Balance > 0;
        public bool IsTopupValid => Topup > 0;
        public bool IsCardValid => !string.IsNullOrEmpty(CardNum);
        public bool FormIsEmpty => (Balance == 0) && (Topup == 0);


        public bool ShowValidationMessage
        {
            get
            {
                return _isShowValidationMessage;
            }

            set
            {
                if (_isShowValidationMessage == value)
                    return;

                _isShowValidationMessage = value;
                OnPropertyChanged(nameof(ShowValidationMessage));
            }
        }
        public bool IsAutoPayAvailable
        {
            get
            {
                return _isAutoPayAvailable;
            }

            set
            {
                if (_isAutoPayAvailable == value)
                    return;

                _isAutoPayAvailable = value;
                OnPropertyChanged(nameof(IsAutoPayAvailable));
            }
        }
        /// <summary>
        /// The amount fields are editable only while autopay is checked.
        /// </summary>
        public bool IsBalanceEnabled => IsChecked;
        public bool IsTopupEnabled => IsChecked;
        public bool IsDataChanged
        {
            get
            {
                return _isDataChanged;
            }

            set
            {
                if (_isDataChanged == value)
                    return;

                _isDataChanged = value;
                OnPropertyChanged(nameof(IsDataChanged));
            }
        }
        /// <summary>
        /// Saving is always allowed when autopay is off. When it is on, a linked card and a
        /// positive threshold and amount are all required.
        /// </summary>
        public bool IsSaveEnabled => (!IsChecked) || ((IsChecked) && IsCardValid && IsBalanceValid && IsTopupValid);



        // CONSTRUCTOR

        public ChangePaymentSourcePageViewModel() : base()
        {
            PageTitle = LocalizationString.PaymentSource_AutoLabel;

            SaveCommand = new Command(
                    execute: async () => await CardSaveHandler()
                );

            CardAddCommand = new Command(
                    execute: async () => await CardAddHandler()
                );

            CardRemoveCommand = new Command(
                    execute: async () => await CardRemoveHandler()
                );

            NavigatingCommand = new Command<WebNavigatingEventArgs>(
                    execute: async (param) => await NavigatingHandler(param)
                );

            // Reload reruns Init, which fetches everything again and resets IsDataChanged.
            Reload = new Command(
                    execute: async () => await Init());

        }



        // INIT

        public override async Task<bool> Init()
        {

            if (!(await base.Init()))
                return false;

            return await ExecuteBackgroundActionAsync(async () =>
            {
                // Autopay data is read even when autopay is unavailable, but in that case the
                // toggle is forced off and both amounts are set to zero.
                IsAutoPayAvailable = (await App.ClientService.GetPsFlags()).AutoPayAvl;
                autopayData = await App.ClientService.GetAutopayData();
                IsChecked = (IsAutoPayAvailable) ? autopayData.Autopay == 1 : false;
                CardNum = autopayData.CardNum;
                CardType = autopayData.CardType;
                Balance = (IsAutoPayAvailable) ? autopayData.Threshold : 0;
                Topup = (IsAutoPayAvailable) ? autopayData.Amount : 0;

                // Cleared last because the setters above mark the form dirty whenever a value
                // changes.
                IsDataChanged = false;
            });
        }



        //NAVIGATION

        protected override async Task NavigatingBack(object sender)
        {
            // With unsaved edits, the page is popped only if the user confirms.
            if (IsDataChanged)
            {
                if (await App.MessageBox.DisplayAlertAsync(LocalizationString.Common_DataNotSaved, LocalizationString.Common_QuitDialog, LocalizationString.Common_Yes, LocalizationString.Common_No))
                {
                    await App.Nav.PopAsync();
                }
            }
            else
            {
                await App.Nav.PopAsync();
            }                   
        }


        // KARTA

        private async Task RefreshCardNum()
        {
            // Keeps the user's unsaved toggle and amounts so they can be put back after the card
            // reload.
            var _newIsChecked = IsChecked;
            var _newBalance = Balance;
            var _newTopup = Topup;

            await ExecuteBackgroundActionAsync(async () =>
            {
                autopayData = await App.ClientService.GetAutopayData();
                CardNum = autopayData.CardNum;
                CardType = autopayData.CardType;
            });

            // After a half-second pause, the captured values are written back through the setters,
            // which also raises their notifications again.
            await Task.Delay(500);
            IsChecked = _newIsChecked;
            Balance = _newBalance;
            Topup = _newTopup;
        }

        private async Task CardAddHandler()
        {
            LinkCardResponse response = null;

            // A failed background action ends the handler without an alert. A call that succeeds
            // but returns no form URL shows the generic payment error.
            if (!await ExecuteBackgroundActionAsync(async () =>
            {
                response = await App.ClientService.LinkCard();
            }))
                return;

            if (response == null || string.IsNullOrEmpty(response.FormUrl))
            {
                await App.MessageBox.DisplayAlertAsync(
                    LocalizationString.Common_Error,
                    LocalizationString.PaymentPage_ErrorDialogDefaultText,
                    LocalizationString.Common_Ok
                    );
                return;
            }

            // Shows the web view before loading the form URL. NavigatingHandler ignores events
            // while the view is hidden, so this order lets it react to the form's navigations.
            IsWebViewVisible = true;
            PageSource = response.FormUrl;
        }

        private async Task CardRemoveHandler()
        {
            // Nothing is unlinked unless the user confirms.
            if (!await App.MessageBox.DisplayAlertAsync(
                null,
                LocalizationString.ChangePaymentSourcePage_TurnOffQuestion,
                LocalizationString.Common_Yes,
                LocalizationString.Common_No
                ))
            {
                return;
            }

            decimal _newBalance = Balance;
            decimal _newTopup = Topup;

            await ExecuteBackgroundActionAsync(async () =>
            {
                await App.ClientService.UnlinkCard();
                // CardNum is cleared only after UnlinkCard has returned.
                CardNum = String.Empty;
            });

            // Autopay is switched off locally after the unlink attempt, and the captured amounts
            // are written back after the delay.
            IsChecked = false;

            await Task.Delay(500);
            IsChecked = false; 
            Balance = _newBalance;
            Topup = _newTopup;
            
        }

        private async Task CardSaveHandler()
        {
            // Snapshots the form so it can be written back after the save, whatever the result.
            var _newIsChecked = IsChecked;
            decimal _newBalance = Balance;
            decimal _newTopup = Topup;
            string _newCardNum = CardNum;

            if (await ExecuteBackgroundActionAsync(async () =>
            {
                // When autopay is on, the parameters are sent as (amount, threshold) before
                // autopay is added; when it is off, autopay is removed.
                if (IsChecked)
                {
                    await App.ClientService.SetAutopayParams(Topup, Balance);
                    await App.ClientService.AddAutopayment();
                }
                else if (!IsChecked)
                {
                    await App.ClientService.RemoveAutopayment();
                }
            }))
            {
                // Only a successful save clears the dirty flag; after a failure the edits still
                // count as unsaved.
                IsDataChanged = false;

                await App.MessageBox.DisplayAlertAsync(
                    null,
                    LocalizationString.Common_UpdateSuccessful,
                    LocalizationString.Common_Ok
                    );



            }
            else
            {
                await App.MessageBox.DisplayAlertAsync(
                    null,
                    LocalizationString.ChangePaymentSourcePage_Fail,
                    LocalizationString.Common_Ok
                   );
            }

            CardNum = _newCardNum;
            IsChecked = _newIsChecked;
            Balance = _newBalance;
            Topup = _newTopup;
        }



        /// <summary>
        /// Runs for each web view navigation and does nothing while the view is hidden or the URL
        /// is missing.
        /// </summary>
        private async Task NavigatingHandler(WebNavigatingEventArgs e)
        {
            if (!IsWebViewVisible || e == null || string.IsNullOrEmpty(e.Url))
            {
                return;
            }

            var newUrl = new Uri(e.Url);

            // Example: the form redirects to a path ending in /payment/return/, which sets
            // closeMe. The next navigation to any other path then closes the view and reloads the
            // card data.
            if (closeMe && !newUrl.PathAndQuery.EndsWith(successUrl) && !newUrl.PathAndQuery.EndsWith(failUrl))
            {
                closeMe = false;

                IsWebViewVisible = false;
                PageSource = null;

                await RefreshCardNum();
            }
            else
            {
                if (newUrl.PathAndQuery.EndsWith(successUrl) || newUrl.PathAndQuery.EndsWith(failUrl))
                {
                    closeMe = true;
                }
            }
        }

    }
}
