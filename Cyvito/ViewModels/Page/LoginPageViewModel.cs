/*
 * Runs the login form. Init loads countries, pre-fills phone and email from App.Settings, and may
 * offer fingerprint login. Validation is computed from the current fields, and each setter
 * re-raises the properties that depend on it. App.Auth.ClientLoginId, compared against "phone",
 * "email" and "both", decides which fields show and which error is reported first. A successful
 * fingerprint check fills the form from stored values and calls DoLogin, which logs in through
 * App.Auth and goes home.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Cyvito.ApiModel.Roaming;
using Cyvito.Helpers;
using Cyvito.Services;
using Cyvito.ViewModels.Abstract;
using Xamarin.Forms;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;

namespace Cyvito.ViewModels.Page
{
  public class LoginPageViewModel : PageViewModel
  {
    /// <summary>
    /// Passed to the fingerprint prompt and cancelled in Dispose, so a prompt still open when the
    /// page goes away is cancelled.
    /// </summary>
    private readonly CancellationTokenSource cts = new CancellationTokenSource();
    private IList<Country> _countries;
    private Country _selectedCountry;
    private string _phoneNum;
    private string _email;
    private string _password;
    private bool _isFPVisible;
    private bool _showValidationMessage;
    private bool disposed;

    /// <summary>
    /// A new Command is created on every read of this property.
    /// </summary>
    public ICommand ForgetPasswordCommand => new Command( async () => await App.Nav.GoToPasswordRecoveryPage());
    public ICommand LoginCommand { get; }

    public IList<Country> Countries
    {
      get => _countries;
      set
      {
        if (Equals(Countries, value)) 
          return;
        _countries = value;
        OnPropertyChanged();
      }
    }

    public Country SelectedCountry 
    {
      get => _selectedCountry;
      set
      {
        // A null is ignored, so clearing the picker or a failed lookup keeps the previously
        // selected country.
        if (_selectedCountry == value || value == null)
          return;
        SetProperty(ref _selectedCountry, value);
      }
    }
    
    public string PhoneNumber
    {
      get => _phoneNum;
      set
      {
        if (string.Equals(_phoneNum, value, System.StringComparison.Ordinal)) 
          return;
        _phoneNum = value;
        // The phone setter also raises FormIsEmpty because that property reads the phone; the
        // email setter does not, since FormIsEmpty ignores email.
        OnPropertyChanged(nameof(IsPhoneValid));
        OnPropertyChanged(nameof(ValidationMessage));
        OnPropertyChanged(nameof(IsFormValid));
        OnPropertyChanged(nameof(FormIsEmpty));
        OnPropertyChanged();
      }
    }

    public bool IsPhoneVisible => App.Auth.ClientLoginId == "phone" || App.Auth.ClientLoginId == "both";

    /// <summary>
    /// Any non-empty phone counts as valid, with no format check. A PhoneState of 0 or -1 makes
    /// even an empty phone valid.
    /// </summary>
    public bool IsPhoneValid => (PhoneNumber ?? "").Length > 0 || App.Auth.PhoneState == 0 || App.Auth.PhoneState == -1;

    public string Email
    {
      get => _email;
      set
      {
        if (string.Equals(_email, value, System.StringComparison.Ordinal)) 
          return;
        _email = value;
        OnPropertyChanged(nameof(IsEmailValid));
        OnPropertyChanged(nameof(ValidationMessage));
        OnPropertyChanged(nameof(IsFormValid));
        OnPropertyChanged();
      }
    }
    
    public bool IsEmailVisible => App.Auth.ClientLoginId == "email" || App.Auth.ClientLoginId == "both";

    /// <summary>
    /// A ClientAttrEmail of 0 or -1 makes any email, including an empty one, count as valid.
    /// </summary>
    public bool IsEmailValid => EmailHelper.IsEmailValid(Email) || App.Auth.ClientAttrEmail == 0 || App.Auth.ClientAttrEmail == -1;

    public string Password
    {
      get => _password;
      set
      {
        if (string.Equals(_password, value, System.StringComparison.Ordinal)) 
          return;
        _password = value;
        OnPropertyChanged(nameof(IsPasswordValid));
        OnPropertyChanged(nameof(ValidationMessage));
        OnPropertyChanged(nameof(IsFormValid));
        OnPropertyChanged(nameof(FormIsEmpty));
        OnPropertyChanged();
      }
    }
    
    /// <summary>
    /// Requires at least four characters: "abc" fails and "abcd" passes; null fails.
    /// </summary>
    public bool IsPasswordValid => !(Password is null || Password.Length < 4);

    public bool IsFormValid => string.IsNullOrEmpty(ValidationMessage);
           
    public bool IsFingerprintVisible
    {
      get => _isFPVisible;
      set
      {
        if (_isFPVisible == value)
          return;
        _isFPVisible = value;
        OnPropertyChanged();
      }
    }

    public bool ShowValidationMessage
    {
      get => _showValidationMessage;
      set
      {
        if (_showValidationMessage == value)
          return;
        _showValidationMessage = value;
        OnPropertyChanged();
      }
    }

    /// <summary>
    /// Only phone and password are checked, so a form with just an email still counts as empty.
    /// </summary>
    public bool FormIsEmpty => string.IsNullOrEmpty(PhoneNumber) && string.IsNullOrEmpty(Password);

    public string ValidationMessage
    {
      get
      {
        // Reading this getter, which IsFormValid and any binding do, switches
        // ShowValidationMessage on once phone or password has text. No code here switches it back
        // off.
        if (!FormIsEmpty) ShowValidationMessage = true;

        // In email mode, a form with neither field reports Email as mandatory, then a bad email,
        // then a bad phone. Other modes report phone first. The password is checked last. For
        // example, in mode "phone" with phone "123", no email and password "ab", the phone passes
        // as non-empty and the password length error is returned.
        if (App.Auth.ClientLoginId == "email")
        {
          if (string.IsNullOrEmpty(PhoneNumber) && string.IsNullOrEmpty(Email))
            return string.Format(Resources.LocalizationString.Common_FieldIsMandatory, Resources.LocalizationString.Common_Email);
          if (!string.IsNullOrEmpty(Email) && !IsEmailValid)
            return string.Format(Resources.LocalizationString.Common_FieldIsIncorrect, Resources.LocalizationString.Common_Email);
          if (!string.IsNullOrEmpty(PhoneNumber) && !IsPhoneValid)
            return string.Format(Resources.LocalizationString.Common_FieldIsIncorrect, Resources.LocalizationString.Common_Phone);
        }
        else
        {
          if (string.IsNullOrEmpty(PhoneNumber) && string.IsNullOrEmpty(Email))
            return string.Format(Resources.LocalizationString.Common_FieldIsMandatory, Resources.LocalizationString.Common_Phone);
          if (!string.IsNullOrEmpty(PhoneNumber) && !IsPhoneValid)
            return string.Format(Resources.LocalizationString.Common_FieldIsIncorrect, Resources.LocalizationString.Common_Phone);
          if (!string.IsNullOrEmpty(Email) && !IsEmailValid)
            return string.Format(Resources.LocalizationString.Common_FieldIsIncorrect, Resources.LocalizationString.Common_Email);
        }

        if (!IsPasswordValid)
          return Resources.LocalizationString.LoginPage_PasswordLengthIncorrect;

        // Null means no error; IsFormValid treats it as valid through IsNullOrEmpty.
        return null;
      }
    }
    
    public LoginPageViewModel()
    {
      PageTitle = Resources.LocalizationString.LoginPage_Title;
      LoginCommand = new Command(async () => await DoLogin());
    }

    public override async Task<bool> Init()
    {
      if (!await base.Init()) 
        return false;

      if (!await ExecuteBackgroundActionAsync(async () =>
      {
        var countries = await App.RoamingService.GetCountryCode();
        Countries = countries.ToList();
      }))
        return false;

      // An empty country list pops the page and makes Init fail.
      if (Countries?.Count == 0)
      {
        await App.Nav.PopAsync();
        return false;
      }

      // If no country is marked default, FirstOrDefault gives null, and the setter ignores it.
      SelectedCountry = Countries.FirstOrDefault(x=>x.IsDefault);
      PhoneNumber = App.Settings.UserPhone;
      // Email is pre-filled only when ClientAttrEmail is 1 or 0.
      if (App.Auth.ClientAttrEmail == 1 || App.Auth.ClientAttrEmail == 0)
        Email = App.Settings.UserEmail;

      // Phone fingerprint login needs a phone-capable login mode plus a stored country code, phone
      // and password. Email fingerprint login needs an email-capable mode plus a stored email and
      // password.
      var isFPPhone = (App.Auth.ClientLoginId == "both" || App.Auth.ClientLoginId == "phone") && 
                    !string.IsNullOrEmpty(App.Settings.FingerprintCountryCode) &&
                    !string.IsNullOrEmpty(App.Settings.FingerprintPhone) &&
                    !string.IsNullOrEmpty(App.Settings.FingerprintPassword);

      var isFPEmail = (App.Auth.ClientLoginId == "both" || App.Auth.ClientLoginId == "email") &&
                      !string.IsNullOrEmpty(App.Settings.FingerprintEmail) &&
                      !string.IsNullOrEmpty(App.Settings.FingerprintPassword);

      if (await CrossFingerprint.Current.IsAvailableAsync(true) && App.Settings.IsFingerPrint && (isFPPhone || isFPEmail))
      {
        // The page may have been disposed during the availability await; returning here avoids
        // opening a prompt for a page that is gone.
        if (disposed)
          return false;
        
        var request = new AuthenticationRequestConfiguration(Resources.LocalizationString.FingerprintPage_Touch, Resources.LocalizationString.FingerprintPage_Touch)
        {
          AllowAlternativeAuthentication = true
        };
        var res = await CrossFingerprint.Current.AuthenticateAsync(request, cts.Token);
        if (res != null && res.Authenticated)
        {
          App.Log.LogEvent(LogEvent.TouchIdAuthSuccess, nameof(Init));
          // When both credential sets are stored, the phone ones are used.
          if (isFPPhone)
          {
            SelectedCountry = Countries.Where(x => x.Code == App.Settings.FingerprintCountryCode).FirstOrDefault();
            PhoneNumber = App.Settings.FingerprintPhone;
          }
          else if (isFPEmail)
          {
            Email = App.Settings.FingerprintEmail;
          }
          Password = App.Settings.FingerprintPassword;
          // DoLogin still checks IsFormValid, so stored values that fail validation stop the login
          // silently.
          await DoLogin();
        }
        else
        {
          IsFingerprintVisible = false;
          await App.MessageBox.LongAlert(Resources.LocalizationString.Settings_FingerPrint+": "+ res.ErrorMessage);
        }
      }

      return true;
    }

    private async Task DoLogin()
    {
      // An invalid form returns without a message here; the error reaches the user only through
      // the bound validation properties.
      if (!IsFormValid)
        return;

      if (!await ExecuteBackgroundActionAsync(async () =>
      {
        // With no country selected, a null code is passed on to App.Auth.DoLogin.
        await App.Auth.DoLogin( SelectedCountry?.Code, PhoneNumber, Email, Password);
      }))
        return;
      await App.Nav.GoHome();
    }
    
    public override void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      if (!disposed)
      {
        if (disposing)
        {
          // Cancel comes before Dispose so a pending AuthenticateAsync sees the cancellation
          // before the source is released.
          cts.Cancel();
          cts.Dispose();
        }
        disposed = true;
      }
    }
    ~LoginPageViewModel()
    {
      Dispose(false);
    }
  }
}
