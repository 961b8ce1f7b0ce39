/*
 * View model for the page where the user adds an identifier (card, tag or Apple Pay) to their
 * account. Init loads the medium types the user may add and filters them by platform. Choosing a
 * type resets the series and number fields and sets their formatting masks. Input comes from
 * typing, a camera card scan (ScanHandler) or the NFC popup, whose result arrives through
 * MessagingCenter into UpdateFields. Save then calls the matching client-service method,
 * broadcasts a refresh message and pops the page; the MessagingCenter subscription made in the
 * constructor is removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Cyvito.ApiModel.Client;
using Cyvito.Helpers;
using Cyvito.Models;
using Cyvito.Resources;
using Cyvito.ViewModels.Abstract;
using Cyvito.Services;
using Cyvito.Services.Nfc;
using Cyvito.ViewModels.Popup;
using Plugin.PayCards;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Page
{
    public class AddIdentifierPageViewModel : PageViewModel
    {
        #region Services
        /// <summary>
        /// Assigned only on Android; on other platforms it stays null, so every use must sit behind
        /// an Android or NFC-status check.
        /// </summary>
        INfcReader nfcTagReader;
        #endregion

        /// <summary>
        /// Read once in the constructor, so changes to the NFC setting made later while the page is
        /// open are not seen here.
        /// </summary>
        readonly NfcAdapterStatus status;
        /// <summary>
        /// Two separate helpers keep the number and series masks apart; each formats its own text
        /// and reports IsValid for it.
        /// </summary>
        readonly CardNumberHelper cardNumberHelper;
        readonly CardNumberHelper cardSeriesHelper;
        bool disposed;

        public ObservableCollection<MediumType> AvailableMediumTypes { get => _AvailableMediumTypes; set { if (Equals(AvailableMediumTypes, value)) return; _AvailableMediumTypes = value; OnPropertyChanged(); } }
        ObservableCollection<MediumType> _AvailableMediumTypes;

        public MediumType SelectedIdentifierType
        {
            get => _selectedIdentifierType;
            set
            {
                if (Equals(_selectedIdentifierType, value)) return;
                SetProperty(ref _selectedIdentifierType, value);
                // Masks are set before the fields are cleared, so the cleared values are formatted
                // and validated against the new type's masks.
                cardSeriesHelper.Mask = value.MaskSeries;
                cardNumberHelper.Mask = value.Mask;

                // Validity is recomputed explicitly because the Series and Number setters return
                // early when the field is already empty, and then would not update the flags.
                Series = "";
                Number = "";
                IsNumberValidUpdate();
                IsSeriesValidUpdate();

                // These properties are all computed from SelectedIdentifierType, so the UI only
                // re-reads them when told here.
                OnPropertyChanged(nameof(IdKeyboardSeries));
                OnPropertyChanged(nameof(IdKeyboardNumber));
                OnPropertyChanged(nameof(SerialVisibility));
                OnPropertyChanged(nameof(SerialAndNumberVisibility));
                OnPropertyChanged(nameof(NumberVisibility));
                OnPropertyChanged(nameof(IsExpireVisible));
                OnPropertyChanged(nameof(OtherCardnameVisibility));
                OnPropertyChanged(nameof(IsOtherCardUIDValid));
                OnPropertyChanged(nameof(IsSaveEnabled));
                OnPropertyChanged(nameof(IsOtherCardNameValid));
                OnPropertyChanged(nameof(NFCVisibility));
            }
        }
        MediumType _selectedIdentifierType;

        public Keyboard IdKeyboardSeries
        {
            get
            {
                // Numeric keyboard when there is no mask or the mask holds only '0', '9' and
                // spaces; e.g. "0000 0000" gives Numeric, while a mask with any other character
                // gives Default.
                if (string.IsNullOrEmpty(SelectedIdentifierType?.MaskSeries) || SelectedIdentifierType.MaskSeries.All(x => new List<char> { '0', '9', ' ' }.Contains(x)))
                    return Keyboard.Numeric;
                else
                    return Keyboard.Default;
            }
        }

        public Keyboard IdKeyboardNumber
        {
            get
            {
                if (string.IsNullOrEmpty(SelectedIdentifierType?.Mask) || SelectedIdentifierType.Mask.All(x => new List<char> { '0', '9', ' ' }.Contains(x)))
                    return Keyboard.Numeric;
                else
                    return Keyboard.Default;
            }
        }

        public bool SerialVisibility
        {
            get
            {
                if (SelectedIdentifierType == null)
                    return false;

                if (SelectedIdentifierType.ViewType == ViewType.SeriesNumber)
                    return true;

                return false;
            }
        }

        public bool NumberVisibility
        {
            get
            {
                if (SelectedIdentifierType == null)
                    return false;

                // The number field is shown for every view type except None, while the series
                // field needs SeriesNumber.
                if (SelectedIdentifierType.ViewType != ViewType.None)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Apple Pay hides both fields even when its view type would show them.
        /// </summary>
        public bool SerialAndNumberVisibility => (SelectedIdentifierType != null && SelectedIdentifierType.Id != MediumType.MEDIUM_APPLEPAY && (SerialVisibility || NumberVisibility));

        public bool IsExpireVisible
        {
            get
            {
                if (SelectedIdentifierType == null)
                    return false;

                if (SelectedIdentifierType.Id == MediumType.MEDIUM_APPLEPAY)
                    return false;

                // Expiry pickers appear only for NumberExpire, and never for Apple Pay.
                if (SelectedIdentifierType.ViewType == ViewType.NumberExpire)
                    return true;

                return false;

            }
        }

        public bool OtherCardNameEnability { get => _otherCardNameEnability; set { if (_otherCardNameEnability == value) return; _otherCardNameEnability = value; OnPropertyChanged(); } }
        bool _otherCardNameEnability;

        public bool OtherCardnameVisibility
        {
            get
            {
                if (SelectedIdentifierType == null)
                    return false;

                // The custom name and UID fields exist only for MEDIUM_BRELOK.
                if (SelectedIdentifierType.Id == MediumType.MEDIUM_BRELOK)
                    return true;

                return false;
            }
        }

        public string Number
        {
            get => _number;
            set
            {
                // Ordinal comparison stops the re-entrant call below from looping once the text is
                // already formatted.
                if (string.Equals(_number, value, StringComparison.Ordinal)) return;
                SetProperty(ref _number, value);
                cardNumberHelper.Text = value;
                // If the helper reformatted the input, the setter calls itself with the formatted
                // text; that second pass matches FormattedText and runs the validity update, so
                // IsNumberValid always reflects the stored, formatted value.
                if (value != cardNumberHelper.FormattedText)
                    Number = cardNumberHelper.FormattedText;
                else
                    IsNumberValidUpdate();
            }
        }
        string _number;

        public string Series
        {
            get => _series;
            set
            {
                if (string.Equals(_series, value, StringComparison.Ordinal)) return;
                SetProperty(ref _series, value);
                cardSeriesHelper.Text = value;
                // Same two-pass pattern as Number, using the series helper.
                if (value != cardSeriesHelper.FormattedText)
                    Series = cardSeriesHelper.FormattedText;
                else
                    IsSeriesValidUpdate();
            }
        }
        string _series;

        /// <summary>
        /// Raises the validity and IsSaveEnabled notifications as well, since both depend on this
        /// name.
        /// </summary>
        public string OtherCardName { get => _otherCardName; set { if (string.Equals(_otherCardName, value, StringComparison.Ordinal)) return; _otherCardName = value; OnPropertyChanged(nameof(IsOtherCardNameValid)); OnPropertyChanged(nameof(IsSaveEnabled)); OnPropertyChanged(); } }
        string _otherCardName;

        public string OtherCardUID
        {
            get => _otherCardUID;
            set
            {
                if (string.Equals(_otherCardUID, value, StringComparison.Ordinal)) return;
                _otherCardUID = value;
                OnPropertyChanged(nameof(IsOtherCardUIDValid));
                OnPropertyChanged(nameof(IsSaveEnabled));
                OnPropertyChanged();
            }
        }
        string _otherCardUID;

        public bool IsNumberValid { get => _isNumberValid; set { if (_isNumberValid == value) return; _isNumberValid = value; OnPropertyChanged(nameof(IsSaveEnabled)); OnPropertyChanged(); } }
        bool _isNumberValid;

        public bool IsSeriesValid { get => _isSeriesValid; set { if (_isSeriesValid == value) return; _isSeriesValid = value; OnPropertyChanged(nameof(IsSaveEnabled)); OnPropertyChanged(); } }
        bool _isSeriesValid;

        /// <summary>
        /// Always true for any type other than MEDIUM_BRELOK; for that type a non-empty UID is
        /// required.
        /// </summary>
        public bool IsOtherCardUIDValid => SelectedIdentifierType?.Id != MediumType.MEDIUM_BRELOK || !string.IsNullOrEmpty(OtherCardUID);

        public bool IsOtherCardNameValid => SelectedIdentifierType?.Id != MediumType.MEDIUM_BRELOK || !string.IsNullOrEmpty(OtherCardName);

        /// <summary>
        /// A type with ViewType None has no number field, so the number counts as valid; otherwise
        /// the helper's mask check decides.
        /// </summary>
        void IsNumberValidUpdate() => IsNumberValid = SelectedIdentifierType?.ViewType == ViewType.None || cardNumberHelper.IsValid;

        /// <summary>
        /// Series is checked only for SeriesNumber types; all other types treat it as valid.
        /// </summary>
        void IsSeriesValidUpdate() => IsSeriesValid = SelectedIdentifierType?.ViewType != ViewType.SeriesNumber || cardSeriesHelper.IsValid;

        /// <summary>
        /// Apple Pay needs no typed input, so Save is enabled for it unconditionally.
        /// </summary>
        public bool IsSaveEnabled => SelectedIdentifierType?.Id == MediumType.MEDIUM_APPLEPAY || (IsSeriesValid && IsNumberValid && IsOtherCardUIDValid && IsOtherCardNameValid);

        public int ValidThruMo { get => _validThruMo; set { if (_validThruMo == value) return; _validThruMo = value; OnPropertyChanged(); } }
        /// <summary>
        /// Month and year default to January of the current year until a scan, NFC read or picker
        /// changes them.
        /// </summary>
        int _validThruMo = 1;

        public List<int> Months { get => _months; set { if (Equals(Months, value)) return; _months = value; OnPropertyChanged(); } }
        List<int> _months = Enumerable.Range(1, 12).ToList();

        public int ValidThruYear { get => _validThruYear; set { if (_validThruYear == value) return; _validThruYear = value; OnPropertyChanged(); } }
        int _validThruYear = DateTime.Now.Year;

        public List<int> Years { get => _years; set { if (Equals(Years, value)) return; _years = value; OnPropertyChanged(); } }
        /// <summary>
        /// Eleven years centred on the current year: for year Y the list runs from Y-5 to Y+5.
        /// </summary>
        List<int> _years = Enumerable.Range(DateTime.Now.AddYears(-5).Year, 11).ToList();

        /// <summary>
        /// NFC reading is offered only on Android, with an adapter present, for a type listed in
        /// nfcSupportedMediums.
        /// </summary>
        public bool NFCVisibility => Device.RuntimePlatform == Device.Android && SelectedIdentifierType != null && status != NfcAdapterStatus.NoAdapter && MediumType.nfcSupportedMediums.Where(mediumId => mediumId == SelectedIdentifierType.Id).Any();

        #region Commands
        public System.Windows.Input.ICommand Save { get; }
        public System.Windows.Input.ICommand NFCButtonTapped { get; }
        public System.Windows.Input.ICommand SelectedIndexChangedCommand { get; }
        public System.Windows.Input.ICommand HideKeyboardCommand { get; }
        public System.Windows.Input.ICommand ScanCommand { get; }
        #endregion
        public bool IsDependent { get => _isDependent; set { if (_isDependent == value) return; _isDependent = value; OnPropertyChanged(); } }
        bool _isDependent;

        public AddIdentifierPageViewModel()
        {
            cardNumberHelper = new CardNumberHelper();
            cardSeriesHelper = new CardNumberHelper();
            // The NFC service is resolved only on Android, so status stays at its default value
            // elsewhere.
            if (Device.RuntimePlatform == Device.Android)
            {
                nfcTagReader = DependencyService.Get<INfcReader>();
                status = nfcTagReader.GetNfcAdapterStatus();
            }
            PageTitle = LocalizationString.AddIdentifierPage_Title;
            HideKeyboardCommand = new Command(() =>
            {
                DependencyService.Get<IKeyboardHelper>().HideKeyboard();
            });
            SelectedIndexChangedCommand = new Command(SelectedIndexChangedHandler);
            NFCButtonTapped = new Command(async () => await OpenReaderNFC());
            Save = new Command(SaveHandler);
            ScanCommand = new Command(ScanHandler);

            // Card data read by the NFC popup arrives here; the subscription is removed in
            // Dispose(true).
            MessagingCenter.Subscribe<NFCReadingPopupViewModel>(this, $"{MsgCenterMsg.MSG_CARDDATA_COMPLETE}", (sender) => {
                UpdateFields(sender);
            });
        }

        public override async Task<bool> Init()
        {
            if (!await base.Init())
                return false;

            // The first delegate loads the types; the second delegate passed here pops the page
            // back.
            return await ExecuteBackgroundActionAsync(
                async () =>
                {
                    // alltypes supplies the full MediumType objects; typesToAdd supplies only the
                    // ids the user may add.
                    var alltypes = (await App.ClientService.ListIdType()).ToList(); // все типы
                    var typesToAdd = (await App.ClientService.GetMediumTypesToAdd()).ToList(); // типы которые можно добавить

                    if (Device.RuntimePlatform == Device.Android)
                    {
                        // MEDIUM_BRELOK is added on Android only, since it is filled from an NFC
                        // read.
                        typesToAdd.Add(MediumType.MEDIUM_BRELOK);
                    }

                    // A missing Apple Pay type is only logged; the remaining types still load.
                    if (alltypes.Where(x => x.Id == MediumType.MEDIUM_APPLEPAY).FirstOrDefault() == null)
                    {
                        App.Log.LogEvent(LogEvent.ApplePayMediumTypeNotFound, nameof(Init));
                    }
                    else if (Device.RuntimePlatform == Device.iOS)
                    {
                        var applePayService = Xamarin.Forms.DependencyService.Get<IApplePayAuthorizer>();
                        var canMakePayments = applePayService?.CanMakePayments() ?? false;
                        var canMakePaymentsUsingNetworks = applePayService?.CanMakePaymentsUsingNetworks() ?? false;
                        App.Log.LogEvent(LogEvent.ApplePayAddIdentifier, new Dictionary<string, string>
                    {
                        {  "applePayService!=null", $"{applePayService != null}" },
                        {  nameof(canMakePayments), $"{canMakePayments}" },
                        {  nameof(canMakePaymentsUsingNetworks), $"{canMakePaymentsUsingNetworks}" }
                    }, nameof(Init));
                        // Apple Pay is offered only when the device can pay at all and can pay
                        // with the supported networks.
                        if (canMakePayments && canMakePaymentsUsingNetworks)
                        {
                            typesToAdd.Add(MediumType.MEDIUM_APPLEPAY);
                        }
                    }


                    // Ids added above that are absent from alltypes produce no entry, because the
                    // list is built by filtering alltypes.
                    AvailableMediumTypes = new ObservableCollection<MediumType>(alltypes.Where(x => typesToAdd.Contains(x.Id)));
                },
                async () => await App.Nav.PopAsync(),
                isExecutingEnabled: false
            );
        }

        #region Handlers

        async void SelectedIndexChangedHandler()
        {
            // When NFC is off and MEDIUM_BRELOK is chosen, the user is offered a jump to the
            // system NFC settings.
            if (SelectedIdentifierType.Id == MediumType.MEDIUM_BRELOK && status == NfcAdapterStatus.Disabled)
            {
                if (await App.MessageBox.DisplayAlertAsync(null, LocalizationString.EnableNFCQuestion, LocalizationString.Common_Yes, LocalizationString.Common_No))
                {
                    nfcTagReader.GoToNFCSettings();
                }
            }
        }

        async Task OpenReaderNFC()
        {
            await App.Nav.ShowNFCReadingPopup(SelectedIdentifierType.Id);
        }

        async void SaveHandler()
        {
            await ExecuteBackgroundActionAsync(async () => {
                string checkCode = null;
                // The check code is prompted before any branch and passed to both AddId and
                // AddIdByUid; it stays null for types whose UseCheckCode is not 1.
                if (SelectedIdentifierType?.UseCheckCode == 1)
                {
                    checkCode = await App.MessageBox.DisplayPromtAsync("", LocalizationString.AddIdentifierPage_EnterCheckCode,
                        "OK", "Cancel", null, 10, Keyboard.Numeric, "");
                }

                // Apple Pay adds the identifier through a payment authorization instead of typed
                // fields.
                if (SelectedIdentifierType.Id == MediumType.MEDIUM_APPLEPAY) // для apple pay отдельный алгоритм добавления идентификатора
                {
                    if (await App.MessageBox.DisplayAlertAsync(null, LocalizationString.ApplePayAddIdWarning,
                    LocalizationString.Common_Yes, LocalizationString.Common_No))
                    {
                        var applePayService = Xamarin.Forms.DependencyService.Get<IApplePayAuthorizer>();
                        // The callback is assigned before AuthorizePayment so the token from a
                        // successful authorization is sent to AddApplePayId, after which the list
                        // is refreshed and the page closed.
                        applePayService.DidAuthorizePaymentAction = async (ApplePaymentTokenForDoPayment data) =>
                        {
                            await ExecuteBackgroundActionAsync(async () => {
                                await App.ClientService.AddApplePayId(data.PaymentData);
                                MessagingCenter.Send(this, $"{MsgCenterMsg.MSG_REFRESH_IDENTIFIERS}");
                                await App.Nav.PopAsync();
                            }, null, isExecutingEnabled: false);
                        };
                        applePayService.AuthorizePayment(decimal.One);
                    }
                    // Returning here skips the regular add, refresh message and page pop below;
                    // for Apple Pay those happen inside the callback.
                    return;
                }

                if (SelectedIdentifierType.Id == MediumType.MEDIUM_BRELOK)
                {
                    // MEDIUM_BRELOK is registered by the UID and name read from the tag rather
                    // than by series and number.
                    await App.ClientService.AddIdByUid(SelectedIdentifierType.Id, OtherCardUID, OtherCardName, IsDependent, checkCode);
                }
                else
                {
                    // The display suffix is the last four characters of Number, e.g. "1234 5678"
                    // gives "5678"; an empty number gets a random 0-9999 padded to four digits,
                    // e.g. 42 gives "0042".
                    string fourNumbers = string.IsNullOrEmpty(Number) ? $"{App.Rand.Next(0, 10000)}".PadLeft(4, '0')
                    : Number.Length > 4 ? Number.Substring(Number.Length - 4) : Number;
                    // The expiry is sent as the first day of the chosen month, or null when the
                    // type shows no expiry; the label is the type name plus the suffix.
                    await App.ClientService.AddId(SelectedIdentifierType.Id, Series, Number,
                        IsExpireVisible ? new DateTime(ValidThruYear, ValidThruMo, 1) : default(DateTime?),
                        SelectedIdentifierType.Name + " " + fourNumbers, IsDependent, checkCode);
                }
                MessagingCenter.Send(this, $"{MsgCenterMsg.MSG_REFRESH_IDENTIFIERS}");
                await App.Nav.PopAsync();
            }, null, isExecutingEnabled: false);
        }

        async void ScanHandler()
        {
            try
            {
                // Any exception from the scan or from parsing its fields is caught below and only
                // logged.
                PayCard card = await CrossPayCards.Current.ScanAsync();
                if (card != null)
                {
                    Number = card.CardNumber;
                    // The expiration text is read as month at positions 0-1 and a two-digit year
                    // at 3-4, e.g. "07/27" gives month 7.
                    if (int.TryParse(card.ExpirationDate.Substring(0, 2), out int m))
                        ValidThruMo = m;

                    // The current century prefix is joined to the two-digit year, e.g. prefix "20"
                    // plus "27" gives 2027.
                    if (int.TryParse(DateTime.Now.Year.ToString().Substring(0, 2) + card.ExpirationDate.Substring(3, 2), out int y))
                        ValidThruYear = y;
                }
            }
            catch (Exception ex)
            {
                App.Log.LogError(ex, nameof(ScanHandler));
            }
        }

        void UpdateFields(NFCReadingPopupViewModel popup)
        {
            // A null result leaves every field unchanged.
            var cardData = popup.cardData;
            if (cardData == null)
                return;
            switch (cardData.MediumType)
            {
                // In this branch ExpDate holds year first, then month: e.g. "2712" gives month 12
                // and year "27", joined with the current century prefix.
                case 2:
                    Series = "";
                    Number = cardData.PAN;
                    if (int.TryParse(cardData.ExpDate.Substring(2, 2), out int m))
                        ValidThruMo = m;

                    if (int.TryParse(DateTime.Now.Year.ToString().Substring(0, 2) + cardData.ExpDate.Substring(0, 2), out int y))
                        ValidThruYear = y;
                    break;
                case 1:
                    Series = "";
                    // For this type the number is left-padded with zeros to ten characters, e.g.
                    // "12345" becomes "0000012345".
                    Number = cardData.PAN?.PadLeft(10, '0');
                    break;
                case 3:
                case 4:
                case 5:
                case 20: // кошелек клубной карты
                case 110: //комплексная скидка
                    Series = "";
                    Number = cardData.PAN;
                    break;
                // Any other medium type fills the custom name and UID fields and clears series and
                // number.
                default:
                    Series = "";
                    Number = "";
                    OtherCardName = cardData.OName;
                    OtherCardUID = cardData.UID;
                    OtherCardNameEnability = true;

                    break;
            }

            // Validity is recomputed again because the setters above skip their update when the
            // value did not change.
            IsNumberValidUpdate();
            IsSeriesValidUpdate();
        }
        #endregion

        #region IDisposable
        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // The disposed flag makes repeated Dispose calls a no-op here; base.Dispose still runs
            // on each call.
            if (!disposed)
            {
                if (disposing)
                {
                    // The MessagingCenter subscription is removed only on an explicit Dispose, not
                    // from the finalizer.
                    MessagingCenter.Unsubscribe<NFCReadingPopupViewModel>(this, $"{MsgCenterMsg.MSG_CARDDATA_COMPLETE}");
                }
                disposed = true;
            }
        }

        ~AddIdentifierPageViewModel()
        {
            // Finalizer path passes false, so only the disposed flag is set.
            Dispose(false);
        }
        #endregion
    }
}
