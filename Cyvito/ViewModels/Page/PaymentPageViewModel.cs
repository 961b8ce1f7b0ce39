/*
 * Drives a balance top-up screen. Init loads the usable payment methods, country codes, a
 * pay-limit message and the wallet and bonus balances into bound properties that raise change
 * notifications. The user picks a method through ItemSelectedCommand and types an amount into Sum.
 * RunAggregator then calls DoPayment, which checks the amount and sends it in hundredths through
 * App.ClientService. The response is routed by payment type: a card puts a form URL into
 * PageSource, a bank ticket opens its URL with the launcher, and a mobile phone payment confirms
 * and pops the page. Apple Pay waits for a platform authorization callback before paying, and
 * coupons are sent on their own and trigger a reload.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Cyvito.ApiModel.Client;
using Cyvito.ApiModel.Roaming;
using Cyvito.Helpers;
using Cyvito.Resources;
using Cyvito.Services;
using Cyvito.ViewModels.Abstract;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Page
{
    public class PaymentPageViewModel : PageViewModel
    {
        /// <summary>
        /// Path suffixes that NavigatingHandler compares against Uri.PathAndQuery; reaching either
        /// one marks the payment flow as finished.
        /// </summary>
        const string successUrl = "/payment/return/";
        const string failUrl = "/payment/fail/";
        /// <summary>
        /// Set when a navigation reaches successUrl or failUrl; from then on the next navigation to
        /// any other path pops the page.
        /// </summary>
        bool closeMe;
        /// <summary>
        /// Init clears this and then replaces it with a new collection through the Items setter, so
        /// bindings are told about the swap.
        /// </summary>
        ObservableCollection<PaymentMethodViewModel> items = new ObservableCollection<PaymentMethodViewModel>();
        ICommand itemSelectedCommand;
        ObservableCollection<BalanceViewModel> balanceItems = new ObservableCollection<BalanceViewModel>();
        public ICommand ItemSelectedCommand
        {
            get => itemSelectedCommand;
            set
            {
                if (Equals(itemSelectedCommand, value))
                {
                    return;
                }
                itemSelectedCommand = value;
                OnPropertyChanged(nameof(ItemSelectedCommand));
            }
        }

        public ICommand RunAggregator { get; }

        public ICommand RefreshBalanceCommand { get; }

        public ICommand HideKeyboardCommand { get; }

        public ICommand Reload { get; }

        public ICommand ChangePaymentSource { get; }

        public ICommand CouponCommand { get; }

        bool paymentOrdered;
        /// <summary>
        /// Turned on only by BankCardResult, once a card payment has returned a form URL.
        /// </summary>
        public bool PaymentOrdered
        {
            get => paymentOrdered;
            set
            {
                if (paymentOrdered == value)
                {
                    return;
                }
                paymentOrdered = value;
                OnPropertyChanged(nameof(PaymentOrdered));
            }
        }

        bool isPhoneBoxVisible;
        /// <summary>
        /// True only while the selected method is PaymentType.MobilePhone; ItemSelectedCommand sets
        /// it on every selection.
        /// </summary>
        public bool IsPhoneBoxVisible
        {
            get => isPhoneBoxVisible;
            set
            {
                if (isPhoneBoxVisible == value)
                {
                    return;
                }
                isPhoneBoxVisible = value;
                OnPropertyChanged(nameof(IsPhoneBoxVisible));
            }
        }

        bool isLinkedCardAvailable;
        public bool IsLinkedCardAvailable
        {
            get => isLinkedCardAvailable;
            set
            {
                if (isLinkedCardAvailable == value)
                {
                    return;
                }
                isLinkedCardAvailable = value;
                OnPropertyChanged(nameof(IsLinkedCardAvailable));
            }
        }

        bool isPaymentTypeVisible;
        /// <summary>
        /// Init shows this only when more than one usable method remains; with exactly one, that
        /// method is selected directly and no choice is offered.
        /// </summary>
        public bool IsPaymentTypeVisible
        {
            get => isPaymentTypeVisible;
            set
            {
                if (isPaymentTypeVisible == value)
                {
                    return;
                }
                isPaymentTypeVisible = value;
                OnPropertyChanged(nameof(IsPaymentTypeVisible));
            }
        }

        string sum;
        public string Sum
        {
            get => sum;
            set
            {
                if (string.Equals(sum, value))
                {
                    return;
                }
                sum = value;
                OnPropertyChanged(nameof(IsModelValid));
                OnPropertyChanged(nameof(Sum));
            }
        }

        string couponNumber;
        /// <summary>
        /// The setter also raises IsCouponValid, so anything bound to it follows the text as it is
        /// typed.
        /// </summary>
        public string CouponNumber
        {
            get => couponNumber;
            set
            {
                if (string.Equals(couponNumber, value))
                {
                    return;
                }
                couponNumber = value;
                OnPropertyChanged(nameof(IsCouponValid));
                OnPropertyChanged(nameof(CouponNumber));
            }
        }

        string pageSource;
        /// <summary>
        /// Holds the card payment form URL set by BankCardResult.
        /// </summary>
        public string PageSource
        {
            get => pageSource;
            set
            {
                if (string.Equals(pageSource, value))
                {
                    return;
                }
                pageSource = value;
                OnPropertyChanged(nameof(PageSource));
            }
        }

        string payLimitMessage;
        public string PayLimitMessage
        {
            get => payLimitMessage;
            set
            {
                if (string.Equals(payLimitMessage, value))
                {
                    return;
                }
                payLimitMessage = value;
                OnPropertyChanged(nameof(PayLimitMessage));
            }
        }

        string phoneNumber;
        public string PhoneNumber
        {
            get => phoneNumber;
            set
            {
                if (string.Equals(phoneNumber, value))
                {
                    return;
                }
                phoneNumber = value;
                OnPropertyChanged(nameof(PhoneNumber));
            }
        }

        public bool IsModelValid
        {
            get
            {
                // The amount text has to parse as a positive decimal (with a point, as the entry
                // takes it, in every language), and a method has to be selected. Sum and
                // SelectedItem both raise a change for this property so the button state follows
                // them.
                if (!decimal.TryParse(Sum, NumberStyles.Number, CultureInfo.InvariantCulture, out var sumDecimal))
                {
                    return false;
                }
                return SelectedItem != null && sumDecimal > 0;
            }
        }

        public bool IsCouponValid => !string.IsNullOrEmpty(CouponNumber);

        IList<Country> countries;
        public IList<Country> Countries
        {
            get => countries;
            set
            {
                if (Equals(Countries, value))
                {
                    return;
                }
                countries = value;
                OnPropertyChanged(nameof(Countries));
            }
        }

        Country selectedCountry;
        /// <summary>
        /// Its Code is put in front of PhoneNumber for mobile phone payments. Init sets it to the
        /// first country flagged IsDefault, or to null when no country is flagged.
        /// </summary>
        public Country SelectedCountry
        {
            get => selectedCountry;
            set
            {
                if (Equals(selectedCountry, value))
                {
                    return;
                }
                selectedCountry = value;
                OnPropertyChanged(nameof(SelectedCountry));
            }
        }

        public ObservableCollection<PaymentMethodViewModel> Items
        {
            get => items;
            set
            {
                if (Equals(Items, value))
                {
                    return;
                }
                items = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        public ObservableCollection<BalanceViewModel> BalanceItems
        {
            get => balanceItems;
            set
            {
                if (Equals(BalanceItems, value))
                {
                    return;
                }
                balanceItems = value;
                OnPropertyChanged(nameof(BalanceItems));
            }
        }

        PaymentMethodViewModel selectedItem;
        public PaymentMethodViewModel SelectedItem
        {
            get => selectedItem;
            set
            {
                if (Equals(selectedItem, value))
                {
                    return;
                }
                selectedItem = value;
                OnPropertyChanged(nameof(IsModelValid));
                OnPropertyChanged(nameof(SelectedItem));
            }
        }

        public PaymentPageViewModel()
        {
            PageTitle = LocalizationString.PaymentPage_Title;

            // Prefilled from the stored user phone; the user can edit it before making a mobile
            // phone payment.
            PhoneNumber = App.Settings.UserPhone;

            HideKeyboardCommand = new Command(() => DependencyService.Get<IKeyboardHelper>().HideKeyboard());

            RunAggregator = new Command(async () => await DoPayment());

            // Forwards each navigation event to NavigatingHandler, which may close the page.
            RefreshBalanceCommand = new Command<WebNavigatingEventArgs>(async e => await NavigatingHandler(e));

            // Selecting a method shows the phone box only for mobile phone payments. When the
            // method has a description, it is shown in an alert after the selection is made.
            ItemSelectedCommand = new Command<PaymentMethodViewModel>(async item =>
            {
                SelectedItem = item;

                IsPhoneBoxVisible = SelectedItem.PaymentType == (int)PaymentType.MobilePhone;

                if (!string.IsNullOrEmpty(SelectedItem.Description))
                {
                    await App.MessageBox.DisplayAlertAsync(null, SelectedItem.Description, LocalizationString.Common_Ok);
                }

            });

            // Reruns the whole of Init, which rebuilds the method, country and balance lists.
            Reload = new Command(async () => await Init());

            ChangePaymentSource = new Command(async () => await App.Nav.GoToChangePaymentSourcePage());

            CouponCommand = new Command(async () => await CouponHandler());
        }

        /// <summary>
        /// Runs the base initialisation first and returns false if it fails; otherwise it returns
        /// the result of the background load. The loads run one after another: payment flags,
        /// methods, countries, the pay-limit message, the wallet balance and, only when
        /// App.ClientBonusAvl is set, the bonus funds.
        /// </summary>
        public override async Task<bool> Init()
        {
            if (!(await base.Init()))
            {
                return false;
            }

            return await ExecuteBackgroundActionAsync(async () =>
            {
                var psFlags = await App.ClientService.GetPsFlags();
                IsLinkedCardAvailable = psFlags.LinkedCardAvl;

                // Cleared and hidden first, so that a reload returning no methods leaves an empty
                // list and no type chooser.
                Items.Clear();
                IsPaymentTypeVisible = false;

                var response = await App.ClientService.GetPaymentMethods();
                if (response != null && response.Count > 0)
                {
                    var newList = new List<PaymentMethodViewModel>();

                    // The Apple Pay service may not be registered on this platform; the
                    // null-conditional calls then treat both capability checks as false.
                    var applePayService = DependencyService.Get<IApplePayAuthorizer>();
                    var canMakePayments = applePayService?.CanMakePayments() ?? false;
                    var canMakePaymentsUsingNetworks = applePayService?.CanMakePaymentsUsingNetworks() ?? false;
                    App.Log.LogEvent(LogEvent.ApplePayPayment, new Dictionary<string, string>
                        {
                            { "applePayService!=null", $"{applePayService!=null}" },
                            { "canMakePayments", $"{canMakePayments}" },
                            { "canMakePaymentsUsingNetworks", $"{canMakePaymentsUsingNetworks}" },
                        });

                    foreach (var item in response)
                    {
                        // Every method that is not Apple Pay is kept. Apple Pay is kept only on
                        // iOS, and only when both capability checks pass. For example, on Android
                        // an Apple Pay entry sent by the service is dropped.
                        if (item.PaymentType != (int)PaymentType.ApplePayPayment
                        || ((Device.RuntimePlatform == Device.iOS) && canMakePayments && canMakePaymentsUsingNetworks))
                        {
                            newList.Add(new PaymentMethodViewModel
                            {
                                Description = item.Description,
                                PaymentType = item.PaymentType,
                                MsNameSys = item.MsNameSys,
                                PaymentMethodId = item.PaymentMethodId,
                                PaymentName = item.PaymentName,
                                Picture = item.Picture,
                                PictureExtensions = item.PictureExtensions
                            });
                        }
                    }

                    Items = new ObservableCollection<PaymentMethodViewModel>(newList);

                    // With two or more methods the chooser is shown. With exactly one, the next
                    // check selects it, so IsModelValid can become true without a tap.
                    if ((Items?.Count ?? 0) > 1)
                    {
                        IsPaymentTypeVisible = true;
                    }

                    if ((Items?.Count ?? 0) == 1)
                    {
                        SelectedItem = Items[0];
                    }
                }

                var countryCodeList = await App.RoamingService.GetCountryCode();
                // Countries is materialised into a list. FirstOrDefault yields null when no entry
                // has IsDefault set.
                Countries = countryCodeList.ToList();
                SelectedCountry = Countries.FirstOrDefault(x => x.IsDefault);
                
                PayLimitMessage = await App.ClientService.GetPayLimitMessage();

                var balance = await App.ClientService.GetBalance();
                // This local list shadows the balanceItems field. The wallet entry always comes
                // first and uses the balance for both Amount and MoneyAmount; any bonus funds are
                // appended after it. The list is then assigned through BalanceItems, which
                // replaces the collection and raises the change.
                var balanceItems = new List<BalanceViewModel> { new BalanceViewModel { Name = LocalizationString.Common_Wallet, Amount = balance, MoneyAmount = balance } };

                if (App.ClientBonusAvl)
                {
                    var balanceResponseItems = await App.ClientService.ListBonusFunds();
                    if (balanceResponseItems != null && balanceResponseItems.Count > 0)
                    {
                        balanceItems.AddRange(balanceResponseItems.Select(x => new BalanceViewModel
                        {
                            Id = x.BsId,
                            Name = x.BsName,
                            Amount = x.BonusAmount,
                            MoneyAmount = x.MoneyAmount
                        }));
                    }
                }

                BalanceItems = new ObservableCollection<BalanceViewModel>(balanceItems);
            }, null);

        }

        /// <summary>
        /// Works in two steps. A navigation whose path ends in successUrl or failUrl only sets
        /// closeMe; the next navigation to any other path pops the page. For example, reaching
        /// .../payment/fail/ sets the flag, and a following redirect elsewhere closes the screen. A
        /// query string after the path prevents a match, because PathAndQuery includes it.
        /// </summary>
        async Task NavigatingHandler(WebNavigatingEventArgs e)
        {
            // Null or empty URLs are ignored before a Uri is built from them.
            if (e?.Url == null || string.IsNullOrEmpty(e?.Url))
            {
                return;
            }

            var eUri = new Uri(e.Url);
            // The pop check runs before the flag is set, so the success or fail navigation itself
            // never pops the page.
            if (closeMe && !eUri.PathAndQuery.EndsWith(successUrl) && !eUri.PathAndQuery.EndsWith(failUrl))
            {
                await App.Nav.PopAsync();
            }
            if (eUri.PathAndQuery.EndsWith(successUrl) || eUri.PathAndQuery.EndsWith(failUrl))
            {
                closeMe = true;
            }
        }

        /// <summary>
        /// Does nothing for an empty coupon. The code is upper-cased and written back before
        /// sending, so the alert shows the same text that was sent. After the request the field is
        /// cleared and Init reloads methods and balances.
        /// </summary>
        async Task CouponHandler()
        {
            if (string.IsNullOrEmpty(CouponNumber)) { return; }

            CouponNumber = CouponNumber.ToUpper();
            await ExecuteBackgroundActionAsync(async () =>
            {
                await App.ClientService.AddCouponPayment(CouponNumber);
                await App.MessageBox.DisplayAlertAsync(LocalizationString.Common_Coupon, CouponNumber, LocalizationString.Common_Ok);
                CouponNumber = "";
                await Init();
            }, null, false);
        }

        async Task DoPayment()
        {
            // Without a selected method nothing happens; IsModelValid also requires one.
            if (SelectedItem == null)
            {
                return;
            }

            // Signs are stripped before parsing, so "-50" becomes "50" and a negative amount
            // cannot reach the service. The trimmed text is written back to Sum, which updates
            // the entry field.
            Sum = Sum?.TrimStart('-', '+');
            if (!decimal.TryParse(Sum, NumberStyles.Number, CultureInfo.InvariantCulture, out var sumDecimal))
            {
                await App.MessageBox.DisplayAlertAsync(LocalizationString.Common_Error, LocalizationString.PaymentPage_UncorrectDialogMessage, LocalizationString.Common_Ok);
                return;
            }

            // Apple Pay leaves here because it needs a separate authorization step before anything
            // is sent.
            if (SelectedItem.PaymentType == (int)PaymentType.ApplePayPayment)
            {
                DoPaymentApplePay((int)sumDecimal);
                return;
            }

            // For mobile phone payments the country code is left-padded with zeros to three digits
            // and PhoneNumber follows it; for example, code "7" becomes "007" plus the number. For
            // every other type phoneStr stays null. SelectedCountry has to be set when a mobile
            // phone payment is made.
            string phoneStr = SelectedItem.PaymentType == (int)PaymentType.MobilePhone ? SelectedCountry.Code.PadLeft(3, '0') + PhoneNumber : null;
            
            var doPaymentLogId = Guid.NewGuid();
            // The same dictionary instance feeds the try event and the failure delegate. The
            // result event copies it into a new dictionary, so the added response keys never reach
            // the failure log.
            var logParams = new Dictionary<string, string>
            {
                //это id для group by по всем связанным записям
                {"doPaymentLogId", $"{doPaymentLogId}"},
                {"sum", $"{(int)(sumDecimal * 100)}"},
                {"paymentMethodId", SelectedItem.PaymentMethodId},
                {"phoneStr", phoneStr},
            };
            
            // The second delegate logs DoPaymentFail with the same parameters as the try event.
            await ExecuteBackgroundActionAsync(async () =>
            {
                App.Log.LogEvent(LogEvent.DoPaymentTry, logParams);
                // The amount is sent in hundredths: 12.75 is sent as 1275.
                var paymentResult = await App.ClientService.DoPayment((int)(sumDecimal * 100), SelectedItem.PaymentMethodId, phoneStr, null);
                App.Log.LogEvent(LogEvent.DoPaymentResult, new Dictionary<string, string>(logParams)
                    {
                        {"paymentResult.OrderId", paymentResult?.OrderId},
                        {"paymentResult.ErrorCode", $"{paymentResult?.ErrorCode}"},
                        {"paymentResult.ErrorMessage", paymentResult?.ErrorMessage ?? ""},
                    });
                
                // Apple Pay never reaches this switch because it returned earlier. Any other type
                // without a case here is only logged, and the user sees no message.
                switch ((PaymentType)SelectedItem.PaymentType)
                {
                    case PaymentType.BankCardPayment:
                        await BankCardResult(paymentResult); break;
                    case PaymentType.BankTicket:
                        await BankTicketResult(paymentResult); break;
                    case PaymentType.MobilePhone:
                        await MobilePhoneResult(paymentResult); break;
                    default:
                        App.Log.LogError($"unknown {nameof(SelectedItem.PaymentType)}={SelectedItem.PaymentType}, {nameof(SelectedItem.PaymentMethodId)}={SelectedItem.PaymentMethodId}");
                        break;
                }
            }, () => { App.Log.LogEvent(LogEvent.DoPaymentFail, logParams); }, false);
        }

        /// <summary>
        /// Does nothing unless both Apple Pay capability checks pass. If they do, it first
        /// registers DidAuthorizePaymentAction and only then calls AuthorizePayment, so the
        /// callback is in place before authorization starts. The callback sends sumInt in
        /// hundredths with the authorization data and no phone. It then pops the page unless the
        /// response has a positive ErrorCode.
        /// </summary>
        void DoPaymentApplePay(int sumInt)
        {
            var applePayService = DependencyService.Get<IApplePayAuthorizer>();
            if (applePayService.CanMakePayments() && applePayService.CanMakePaymentsUsingNetworks())
            {
                applePayService.DidAuthorizePaymentAction = async data =>
                    {
                        var dopaylogId = Guid.NewGuid();
                        var logParams = new Dictionary<string, string>
                        {
                            {"doPaymentLogId", $"{dopaylogId}"},
                            {"sum", $"{sumInt * 100}"},
                            {"paymentMethodId", SelectedItem.PaymentMethodId},
                        };

                        await ExecuteBackgroundActionAsync(async () =>
                        {
                            App.Log.LogEvent(LogEvent.DoPaymentTry, logParams);
                            var paymentResult = await App.ClientService.DoPayment(sumInt * 100, SelectedItem.PaymentMethodId, null, data);
                            App.Log.LogEvent(LogEvent.DoPaymentResult, new Dictionary<string, string>(logParams)
                            {
                                {"paymentResult.OrderId", paymentResult?.OrderId},
                                {"paymentResult.ErrorCode", $"{paymentResult?.ErrorCode}"},
                                {"paymentResult.ErrorMessage", paymentResult?.ErrorMessage ?? ""},
                            });
                            // A null response does not count as an error here, since null > 0 is
                            // false, so the page is popped.
                            if (paymentResult?.ErrorCode > 0)
                            {
                                await App.MessageBox.DisplayAlertAsync(LocalizationString.Common_Error,
                                    (paymentResult ?? new PaymentResponse()).ErrorMessage ??
                                    LocalizationString.PaymentPage_ErrorDialogDefaultText, LocalizationString.Common_Ok);
                                return;
                            }

                            await App.Nav.PopAsync();
                        }, () => { App.Log.LogEvent(LogEvent.DoPaymentFail, logParams); }, false);
                    };

                applePayService.AuthorizePayment(sumInt);
            }
        }

        /// <summary>
        /// Fails when ErrorCode is positive or the form URL is missing. A null response fails too,
        /// because its FormUrl counts as empty. The error text falls back to the default message
        /// when the response or its message is null. On success the form URL goes into PageSource
        /// and PaymentOrdered is set.
        /// </summary>
        async Task BankCardResult(PaymentResponse paymentResult)
        {
            if (paymentResult?.ErrorCode > 0 || string.IsNullOrEmpty(paymentResult?.FormUrl))
            {
                await App.MessageBox.DisplayAlertAsync(LocalizationString.Common_Error, (paymentResult ?? new PaymentResponse()).ErrorMessage ?? LocalizationString.PaymentPage_ErrorDialogDefaultText, LocalizationString.Common_Ok);
                return;
            }

            PaymentOrdered = true;
            PageSource = paymentResult.FormUrl;
        }

        /// <summary>
        /// Uses the same checks and error text as BankCardResult, but opens the form URL outside
        /// the app with Launcher.OpenAsync and leaves the page open.
        /// </summary>
        async Task BankTicketResult(PaymentResponse paymentResult)
        {
            if (paymentResult?.ErrorCode > 0 || string.IsNullOrEmpty(paymentResult?.FormUrl))
            {
                await App.MessageBox.DisplayAlertAsync(LocalizationString.Common_Error, (paymentResult ?? new PaymentResponse()).ErrorMessage ?? LocalizationString.PaymentPage_ErrorDialogDefaultText, LocalizationString.Common_Ok);
                return;
            }
            
            await Launcher.OpenAsync(paymentResult.FormUrl);
        }

        /// <summary>
        /// Only a positive ErrorCode counts as failure, and no form URL is needed. On success a
        /// request-sent alert is awaited and then the page is popped.
        /// </summary>
        async Task MobilePhoneResult(PaymentResponse paymentResult)
        {
            if (paymentResult?.ErrorCode > 0)
            {
                await App.MessageBox.DisplayAlertAsync(LocalizationString.Common_Error, (paymentResult ?? new PaymentResponse()).ErrorMessage ?? LocalizationString.PaymentPage_ErrorDialogDefaultText, LocalizationString.Common_Ok);
                return;
            }

            await App.MessageBox.DisplayAlertAsync(LocalizationString.Common_RequestSent, LocalizationString.PaymentPage_TopUpSuccessful, LocalizationString.Common_Ok);
            await App.Nav.PopAsync();
        }
    }
}
