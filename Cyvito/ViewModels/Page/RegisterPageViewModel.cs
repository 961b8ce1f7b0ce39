/*
 * Backs the roaming registration form. The phone, e-mail, name, surname, password pair, region and
 * consent are bound to properties whose setters raise change notifications for the derived
 * validity properties, so the view re-reads them after each edit. ValidationMessage walks the
 * rules in a fixed order and returns the first failure, and IsFormValid adds the consent flag to
 * that. Init fills the country and region lists, picks the default country and builds the offer
 * and policy links, so it has to run before the form is usable. The Register command checks
 * whether the account already exists and, if not, creates it and opens the finishing popup.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cyvito.ApiModel.Roaming;
using Cyvito.Helpers;
using Cyvito.ViewModels.Abstract;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Windows.Input;
using Cyvito.Resources;
using Cyvito.Services;
using Region = Cyvito.ApiModel.Roaming.Region;
namespace Cyvito.ViewModels.Page
{
    public class RegisterPageViewModel : PageViewModel
    {
        #region backing fields
        /// <summary>
        /// Filled by Init from the roaming service and exposed through Countries and Regions.
        /// </summary>
        private IList<Country> _countries;
        private IList<Region> _regions;
        private Country _selectedCountry;
        private Region _selectedRegion;
        private string _phoneNumber;
        private string _email;
        private string _name;
        private string _surname;
        private string _password;
        private string _passwordConfirm;
        /// <summary>
        /// Starts as an empty string so the bound label has text before Init replaces it with the
        /// consent sentence and its links.
        /// </summary>
        private string _offerCheckBoxText = "";
        private bool _offerConfirm;
        /// <summary>
        /// Both link commands stay null until Init receives a non-empty URL for them.
        /// </summary>
        private ICommand _publicOfferPage;
        private ICommand _policyPage;
        /// <summary>
        /// Set to true from inside the ValidationMessage getter once a tracked field has content.
        /// Nothing in this class sets it back to false, so after the first edit it stays true even
        /// if the form is cleared.
        /// </summary>
        private bool _showValidationMessage;
        #endregion
        public IList<Country> Countries
        {
            get => _countries; set
            {
                if (Equals(_countries, value)) return;
                _countries = value;
                OnPropertyChanged();
            }
        }
        public IList<Region> Regions { get => _regions; set { if (Equals(_regions, value)) return; _regions = value; OnPropertyChanged(); } }
        /// <summary>
        /// The region is read by FormIsEmpty and by the last rule of ValidationMessage, so choosing
        /// or clearing it re-announces those and IsFormValid.
        /// </summary>
        public Region SelectedRegion
        {
            get => _selectedRegion; set
            {
                if (Equals(_selectedRegion, value)) return;
                _selectedRegion = value;
                OnPropertyChanged(nameof(FormIsEmpty));
                OnPropertyChanged(nameof(ValidationMessage));
                OnPropertyChanged(nameof(IsFormValid));
                OnPropertyChanged();
            }
        }
        public string OfferCheckBoxText { get => _offerCheckBoxText; set { if (string.Equals(_offerCheckBoxText, value, System.StringComparison.Ordinal)) return; _offerCheckBoxText = value; OnPropertyChanged(); } }
        public ICommand PublicOfferPage { get => _publicOfferPage; private set { if (Equals(_publicOfferPage, value)) return; _publicOfferPage = value; OnPropertyChanged(); } }
        public ICommand PolicyPage { get => _policyPage; private set { if (Equals(_policyPage, value)) return; _policyPage = value; OnPropertyChanged(); } }
        public ICommand Register { get; }
        /// <summary>
        /// The country takes no part in ValidationMessage. Its Code is what the existence check and
        /// the create calls send along with the phone number.
        /// </summary>
        public Country SelectedCountry
        {
            get => _selectedCountry;
            set => SetProperty(ref _selectedCountry, value);
        }
        /// <summary>
        /// Each change re-announces the phone flag, the message, IsFormValid and the empty-form
        /// test, since each of them reads PhoneNumber.
        /// </summary>
        public string PhoneNumber
        {
            get => _phoneNumber;
            set
            {
                if (string.Equals(_phoneNumber, value, System.StringComparison.Ordinal)) return;
                _phoneNumber = value;
                OnPropertyChanged(nameof(IsPhoneValid));
                OnPropertyChanged(nameof(ValidationMessage));
                OnPropertyChanged(nameof(IsFormValid));
                OnPropertyChanged(nameof(FormIsEmpty));
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// App.Auth.PhoneState drives the phone field: it is shown for 1 or 0 and required only for
        /// 1.
        /// </summary>
        public bool IsPhoneVisible => App.Auth.PhoneState == 1 || App.Auth.PhoneState == 0;
        public bool IsPhoneMandatory => App.Auth.PhoneState == 1;
        /// <summary>
        /// Any non-empty text counts as a valid phone, with no format check, and for state 0 or -1
        /// the field is valid even when empty. Example: state 1 with an empty number gives false,
        /// and state 1 with "1" gives true.
        /// </summary>
        public bool IsPhoneValid => (string.IsNullOrEmpty(PhoneNumber) ? "" : PhoneNumber).Length > 0 || App.Auth.PhoneState == 0 || App.Auth.PhoneState == -1;
        /// <summary>
        /// Email changes do not raise FormIsEmpty, which matches that test ignoring Email.
        /// </summary>
        public string Email
        {
            get => _email;
            set
            {
                if (string.Equals(_email, value, System.StringComparison.Ordinal)) return;
                _email = value;
                OnPropertyChanged(nameof(IsEmailValid));
                OnPropertyChanged(nameof(ValidationMessage));
                OnPropertyChanged(nameof(IsFormValid));
                OnPropertyChanged();
            }
        }

        public bool IsEmailVisible => App.Auth.ClientAttrEmail == 1 || App.Auth.ClientAttrEmail == 0;
        public bool IsEmailMandatory => App.Auth.ClientAttrEmail == 1;
        /// <summary>
        /// The address must pass EmailHelper.IsEmailValid only when ClientAttrEmail is neither 0
        /// nor -1. With the attribute at 0, any text is accepted here, including an address the
        /// helper would reject.
        /// </summary>
        public bool IsEmailValid => EmailHelper.IsEmailValid(Email) || App.Auth.ClientAttrEmail == 0 || App.Auth.ClientAttrEmail == -1;
        public string Name
        {
            get => _name;
            set
            {
                if (string.Equals(_name, value, System.StringComparison.Ordinal)) return;
                _name = value;
                OnPropertyChanged(nameof(IsUserNameValid));
                OnPropertyChanged(nameof(ValidationMessage));
                OnPropertyChanged(nameof(IsFormValid));
                OnPropertyChanged(nameof(FormIsEmpty));
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Same scheme as the phone: ClientAttrFirst 1 shows and requires the name, 0 shows it as
        /// optional, and any non-empty name is valid.
        /// </summary>
        public bool IsUserNameVisible => App.Auth.ClientAttrFirst == 1 || App.Auth.ClientAttrFirst == 0;
        public bool IsUserNameMandatory => App.Auth.ClientAttrFirst == 1;
        public bool IsUserNameValid => !string.IsNullOrEmpty(Name) || App.Auth.ClientAttrFirst == 0 || App.Auth.ClientAttrFirst == -1;
        public string Surname
        {
            get => _surname;
            set
            {
                if (string.Equals(_surname, value, System.StringComparison.Ordinal)) return;
                _surname = value;
                OnPropertyChanged(nameof(IsUserSurnameValid));
                OnPropertyChanged(nameof(ValidationMessage));
                OnPropertyChanged(nameof(IsFormValid));
                OnPropertyChanged(nameof(FormIsEmpty));
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// ClientAttrLast controls the surname the same way ClientAttrFirst controls the name.
        /// </summary>
        public bool IsUserSurnameVisible => App.Auth.ClientAttrLast == 1 || App.Auth.ClientAttrLast == 0;
        public bool IsUserSurnameMandatory => App.Auth.ClientAttrLast == 1;
        public bool IsUserSurnameValid => !string.IsNullOrEmpty(Surname) || App.Auth.ClientAttrLast == 0 || App.Auth.ClientAttrLast == -1;
        public string Password
        {
            get => _password;
            set
            {
                if (string.Equals(_password, value, System.StringComparison.Ordinal)) return;
                _password = value;
                OnPropertyChanged(nameof(IsPasswordValid));
                OnPropertyChanged(nameof(ValidationMessage));
                OnPropertyChanged(nameof(IsFormValid));
                OnPropertyChanged(nameof(FormIsEmpty));
                OnPropertyChanged();
            }
        }
        public string PasswordConfirm
        {
            get => _passwordConfirm;
            set
            {
                if (string.Equals(_passwordConfirm, value, System.StringComparison.Ordinal)) return;
                _passwordConfirm = value;
                OnPropertyChanged(nameof(IsPasswordValid));
                OnPropertyChanged(nameof(ValidationMessage));
                OnPropertyChanged(nameof(IsFormValid));
                OnPropertyChanged(nameof(FormIsEmpty));
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Needs at least 8 characters and an exact match with the confirmation, and a null
        /// Password fails. Example: "abcd1234" confirmed as "abcd1234" passes, while "abc123" fails
        /// on length.
        /// </summary>
        public bool IsPasswordValid => Password != null && Password.Length >= 8 && PasswordConfirm == Password;
        /// <summary>
        /// Consent adds no text to ValidationMessage. It blocks submission only through
        /// IsFormValid, and ticking it alone makes the form non-empty.
        /// </summary>
        public bool IsOfferConfirmed
        {
            get => _offerConfirm;
            set
            {
                if (_offerConfirm == value) return;
                _offerConfirm = value;
                OnPropertyChanged(nameof(IsFormValid));
                OnPropertyChanged(nameof(FormIsEmpty));
                OnPropertyChanged(nameof(ValidationMessage));
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// True only when no rule fails and consent is given. Reading it runs the ValidationMessage
        /// getter, including its effect on ShowValidationMessage.
        /// </summary>
        public bool IsFormValid => string.IsNullOrEmpty(ValidationMessage) && IsOfferConfirmed;
        public bool FormIsEmpty
        {
            // Email is left out of this test, so a form holding only an e-mail still counts as
            // empty and does not switch the message on.
            get => string.IsNullOrEmpty(PhoneNumber) &&
                   string.IsNullOrEmpty(Password) &&
                   string.IsNullOrEmpty(PasswordConfirm) &&
                   string.IsNullOrEmpty(Name) &&
                   string.IsNullOrEmpty(Surname) &&
                   SelectedRegion == null &&
                   IsOfferConfirmed == false;
        }
        public bool ShowValidationMessage
        {
            get { return _showValidationMessage; }
            set
            {
                if (_showValidationMessage == value) return;
                _showValidationMessage = value;
                OnPropertyChanged();
            }
        }
        public string ValidationMessage
        {
            get
            {
                // Reading the message switches its display on as soon as any field other than
                // Email has content or consent is ticked.
                if (!FormIsEmpty) ShowValidationMessage = true;
                // When login is by e-mail, either contact satisfies the mandatory rule and the
                // e-mail is checked before the phone. Otherwise the phone is checked first.
                if (App.Auth.ClientLoginId == "email")
                {
                    if (string.IsNullOrEmpty(PhoneNumber) && string.IsNullOrEmpty(Email)) return string.Format(LocalizationString.Common_FieldIsMandatory, LocalizationString.Common_Email);
                    if (!string.IsNullOrEmpty(Email) && !IsEmailValid) return string.Format(LocalizationString.Common_FieldIsIncorrect, LocalizationString.Common_Email);
                    if (!string.IsNullOrEmpty(PhoneNumber) && !IsPhoneValid) return string.Format(LocalizationString.Common_FieldIsIncorrect, LocalizationString.Common_Phone);
                }
                else
                {
                    // The phone is required when it is empty and either no e-mail is given or
                    // PhoneState is 1. Example: state 0 with only an e-mail moves on to the
                    // password rules, while state 1 with only an e-mail stops here.
                    if (string.IsNullOrEmpty(PhoneNumber) && (string.IsNullOrEmpty(Email) || IsPhoneMandatory)) return string.Format(LocalizationString.Common_FieldIsMandatory, LocalizationString.Common_Phone);
                    if (!string.IsNullOrEmpty(PhoneNumber) && !IsPhoneValid) return string.Format(LocalizationString.Common_FieldIsIncorrect, LocalizationString.Common_Phone);
                    if (!string.IsNullOrEmpty(Email) && !IsEmailValid) return string.Format(LocalizationString.Common_FieldIsIncorrect, LocalizationString.Common_Email);
                }
                // The password rules run only after the contact rules pass, and a length problem
                // is reported before a mismatch.
                if (!IsPasswordValid)
                {
                    if (Password == null || Password.Length < 8) return LocalizationString.RegisterPage_PasswordLengthIncorrect;
                    if (Password != PasswordConfirm) return LocalizationString.RegisterPage_PasswordsAreNotSame;
                }
                // Name and surname are required only when their attribute is 1.
                if (App.Auth.ClientAttrFirst == 1 && string.IsNullOrEmpty(Name))
                    return string.Format(LocalizationString.Common_FieldIsMandatory, LocalizationString.Common_UserName);
                if (App.Auth.ClientAttrFirst == 1 || App.Auth.ClientAttrFirst == 0)
                    if (!string.IsNullOrEmpty(Name) && !IsUserNameValid)
                        return string.Format(LocalizationString.Common_FieldIsIncorrect, LocalizationString.Common_UserName);
                if (App.Auth.ClientAttrLast == 1 && string.IsNullOrEmpty(Surname))
                    return string.Format(LocalizationString.Common_FieldIsMandatory, LocalizationString.Common_UserSurname);
                if (App.Auth.ClientAttrLast == 1 || App.Auth.ClientAttrLast == 0)
                    if (!string.IsNullOrEmpty(Surname) && !IsUserSurnameValid)
                        return string.Format(LocalizationString.Common_FieldIsIncorrect, LocalizationString.Common_UserSurname);
                // The region is the last rule, so its message appears only when everything else
                // passes. A null result means the form passes every rule.
                if (SelectedRegion == null) return LocalizationString.RegisterPage_SelectedRegionIsMandatory;
                else return null;
            }
        }

        public RegisterPageViewModel()
        {
            PageTitle = LocalizationString.RegisterPage_Title;
            // Prefills the phone from the stored settings through the setter, so the derived
            // properties are announced.
            PhoneNumber = App.Settings.UserPhone;

            // The command has no CanExecute, so it can always run. DoFinishRegistration itself
            // does nothing when IsFormValid is false.
            Register = new Command(async () => await DoFinishRegistration());
        }

        /// <inheritdoc />
		public override async Task<bool> Init()
        {
            if (!await base.Init())
                return false;

            // Init returns the result of this call, and the second argument navigates home.
            return await ExecuteBackgroundActionAsync(
                async () =>
                {
                    // Получить список стран, из которых можно регистрироваться в роуминге и запомнить страну по умолчанию
                    var countries = await App.RoamingService.GetCountryCode();
                    Countries = countries.ToList();
                    // Null when no country is flagged IsDefault.
                    SelectedCountry = Countries.FirstOrDefault(x => x.IsDefault);

                    // Получить список регионов, в которых можно регистрироваться в роуминге
                    var regionlist = await App.RoamingService.GetRegionList();
                    Regions = regionlist.ToList();

                    // Получение ссылки на текст публичной оферты роуминга мультипасс
                    var offer = await App.RoamingService.PublicOfferUrl();
                    // Each link command is created only for a non-empty URL, so PublicOfferPage
                    // and PolicyPage stay null otherwise.
                    if (!string.IsNullOrEmpty(offer))
                    {
                        PublicOfferPage = new Command(async () => await Launcher.OpenAsync(offer));
                    }

                    var policy = await App.RoamingService.PrivacyPolicyUrl();
                    if (!string.IsNullOrEmpty(policy))
                    {
                        PolicyPage = new Command(async () => await Launcher.OpenAsync(policy));
                    }

                    // The consent text embeds both URLs as HTML anchors around the localized link
                    // texts, and it is built even when a URL is empty.
                    OfferCheckBoxText = string.Format(LocalizationString.RegisterPage_OfferCheckBoxText, $"<a href=\"{offer}\">{LocalizationString.RegisterPage_OfferLinkText}</a>", $"<a href=\"{policy}\">{LocalizationString.RegisterPage_PolicyLinkText}</a>");

                }, async () => await App.Nav.GoHome());
        }
        /// <summary>
        ///   Получение запроса на завершение регистрации роуминга.
        /// </summary>
        private async Task DoFinishRegistration()
        {
            // On any failed rule this returns without a message of its own, leaving the reason to
            // ValidationMessage.
            if (IsFormValid)
            {
                // Запрос прав на использование смс для ввода кода автоматически
                if (await PermissionHelper.CheckAndRequestPermissionAsync(new Permissions.Sms()) == PermissionStatus.Granted)
                {
                     // The SMS permission only enables automatic code pickup on Android, and a
                     // refusal does not stop the registration.
                     if (Device.RuntimePlatform == Device.Android)
                    {
                        DependencyService.Get<IUserConsentService>().StartSmsRetriverReceiver();
                    }
                }

                await ExecuteBackgroundActionAsync(
                    async () =>
                    {
                        bool check;
                        // The login mode picks both the existence check and the create call:
                        // e-mail mode checks by Email, and phone mode checks by country code and
                        // number.
                        if (App.Auth.ClientLoginId == "email") // Проверить e-mail
                        {
                            check = await App.RoamingService.CheckRegistrationByEmail(Email);
                        }
                        else
                        {
                            check = await App.RoamingService.CheckRegistration(SelectedCountry.Code, PhoneNumber);
                        }
                        if (check)
                        {
                            // Пользователь уже зарегистрирован
                            App.Log.LogEvent(LogEvent.RegisterAlreadyRegistered, nameof(DoFinishRegistration));
                            // Answering No leaves the user on this page with the form as filled.
                            if (await App.MessageBox.DisplayAlertAsync(LocalizationString.SkipRegistrationPage_AlreadyRegistered, null, LocalizationString.Common_Yes, LocalizationString.Common_No))
                            {
                                // Пользователь прерывает процесс регистрации и переходит на авторизацию
                                await App.Nav.GoToLoginPage();
                            }
                        }
                        else
                        {
                            // Регистрация завершена
                            if (App.Auth.ClientLoginId == "email") // Регистрация по e-mail
                            {
                                // An empty e-mail is sent as null to both create calls, while the
                                // popup below receives Email unchanged.
                                await App.RoamingService.AddClientAppEmail(SelectedCountry.Code, PhoneNumber, Password, SelectedRegion.RgnId, string.IsNullOrEmpty(Email) ? null : Email, Name, Surname);
                            }
                            else // Регистрация по номеру телефона
                            {

                                await App.RoamingService.AddClientAppPhone(SelectedCountry.Code, PhoneNumber, Password, SelectedRegion.RgnId, string.IsNullOrEmpty(Email) ? null : Email, Name, Surname);
                            }
                            App.Log.LogEvent(LogEvent.RegisterSuccess1, nameof(DoFinishRegistration));

                            // The popup gets the same data that was used for the create call,
                            // including the password.
                            await App.Nav.ShowFinishRegistrationPopup(SelectedCountry.Code, PhoneNumber, Password, SelectedRegion.RgnId, Email, Name, Surname);
                        }
                    });
            }
        }
    }
}
