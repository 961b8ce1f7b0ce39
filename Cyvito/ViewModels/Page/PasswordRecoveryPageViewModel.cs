/*
 * Collects a phone number, a new password and its confirmation, checks them as they are typed and,
 * when all pass, asks the roaming service to reset the password. Each input setter raises change
 * notifications for the derived validity properties, so bound views re-read IsPhoneValid,
 * IsFormValid, ValidationMessage and FormIsEmpty. Init loads the country list and picks the
 * default country, and DoRecoverPassword relies on that selection. DoRecoverPassword first checks
 * that the number is registered for the chosen country code, then calls ForgotPassword and opens
 * the finishing popup with the same values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using Cyvito.ApiModel.Roaming;
using Cyvito.Services;
using Cyvito.Helpers;
using Cyvito.Resources;
using Cyvito.ViewModels.Abstract;

using Plugin.PayCards;

using Refit;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Page
{
	public class PasswordRecoveryPageViewModel : PageViewModel
	{
		#region Constructors and Destructors

		public PasswordRecoveryPageViewModel()
		{
			PageTitle = LocalizationString.PasswordRecoveryPage_Title;
			// Prefilled from stored settings; Init later decides whether the user may change it.
			PhoneNumber = App.Settings.UserPhone;

			// The form is validated inside DoRecoverPassword, so the command is always enabled.
			RecoverPassword = new Command(async () => await DoRecoverPassword());
		}

		#endregion

		#region Properties

		public ICommand RecoverPassword { get; }

		private bool _phoneNumberEditable;
		public bool PhoneNumberEditable
		{
			get => _phoneNumberEditable;
			set
			{
				if (_phoneNumberEditable == value)
					return;

				_phoneNumberEditable = value;
				OnPropertyChanged(nameof(PhoneNumberEditable));
			}
		}

		private string _phoneNumber;
		public string PhoneNumber
		{
			get => _phoneNumber;
			set
			{
				if (string.Equals(_phoneNumber, value, StringComparison.Ordinal))
					return;

				_phoneNumber = value;
				OnPropertyChanged(nameof(IsPhoneValid));
				OnPropertyChanged(nameof(IsFormValid));
				OnPropertyChanged(nameof(ValidationMessage));
				OnPropertyChanged(nameof(FormIsEmpty));
				OnPropertyChanged(nameof(PhoneNumber));
			}
		}

		public bool IsPhoneVisible => true;

		/// <summary>
		/// Only the length is checked, not the format. Any non-empty number passes, and an empty
		/// one also passes when the auth service's phone state is EmptyAvl or EmptyNotAvl, so the
		/// result depends on App.Auth as well as the input.
		/// </summary>
		public bool IsPhoneValid
		{
			get
			{
				var phoneNumber = PhoneNumber ?? "";
				return phoneNumber.Length > 0
					   || App.Auth.PhoneState == (int)AuthPhoneState.EmptyAvl
					   || App.Auth.PhoneState == (int)AuthPhoneState.EmptyNotAvl;
			}
		}

		private string _password;
		public string Password
		{
			get => _password;
			set
			{
				if (string.Equals(_password, value, StringComparison.Ordinal))
					return;

				_password = value;
				OnPropertyChanged(nameof(IsPasswordValid));
				OnPropertyChanged(nameof(IsFormValid));
				OnPropertyChanged(nameof(ValidationMessage));
				OnPropertyChanged(nameof(IsPasswordConfirmValid));
				OnPropertyChanged(nameof(FormIsEmpty));
				OnPropertyChanged(nameof(Password));
			}
		}

		private string _passwordConfirm;
		public string PasswordConfirm
		{
			get => _passwordConfirm;
			set
			{
				if (string.Equals(_passwordConfirm, value, StringComparison.Ordinal))
					return;

				_passwordConfirm = value;
				OnPropertyChanged(nameof(IsPasswordConfirmValid));
				OnPropertyChanged(nameof(IsFormValid));
				OnPropertyChanged(nameof(ValidationMessage));
				OnPropertyChanged(nameof(FormIsEmpty));
				OnPropertyChanged(nameof(PasswordConfirm));
			}
		}

		private IList<Country> _countries;
		public IList<Country> Countries
		{
			get => _countries;
			set
			{
				if (Equals(Countries, value))
					return;

				_countries = value;
				OnPropertyChanged(nameof(Countries));
			}
		}

		private Country _selectedCountry;
		public Country SelectedCountry
		{
			get => _selectedCountry;
			set
			{
				// Identity, not value equality, decides whether a country change is applied and
				// raised.
				if (ReferenceEquals(_selectedCountry, value))
					return;

				SetProperty(ref _selectedCountry, value);
			}
		}

		/// <summary>
		/// At least 8 characters: "abc12345" passes and "abc1234" fails.
		/// </summary>
		public bool IsPasswordValid => Password != null && Password.Length >= 8;

		/// <summary>
		/// The confirmation must itself be 8 or more characters and match Password by ordinal
		/// string equality, so "Secret123" and "secret123" fail.
		/// </summary>
		public bool IsPasswordConfirmValid => PasswordConfirm != null && PasswordConfirm.Length >= 8 && Password == PasswordConfirm;

		public bool IsFormValid => IsPhoneValid && IsPasswordValid && IsPasswordConfirmValid;

		/// <summary>
		/// True only while all three inputs are null or empty, which keeps the message hidden on an
		/// untouched form.
		/// </summary>
		public bool FormIsEmpty =>
			string.IsNullOrEmpty(PhoneNumber)
			&& string.IsNullOrEmpty(Password)
			&& string.IsNullOrEmpty(PasswordConfirm);

		private bool _showValidationMessage;

		public bool ShowValidationMessage
		{
			get => _showValidationMessage;
			set
			{
				if (_showValidationMessage == value)
					return;

				_showValidationMessage = value;
				OnPropertyChanged(nameof(ShowValidationMessage));
			}
		}

		/// <summary>
		/// Reading this has a side effect: once any input is non-empty it switches
		/// ShowValidationMessage on, and nothing here switches it off. It returns the first failing
		/// rule in the order phone, password, confirmation, or null when the form is valid. For
		/// example, phone "123" with password "short" gives the password-length message.
		/// </summary>
		public string ValidationMessage
		{
			get
			{
				if (!FormIsEmpty)
					ShowValidationMessage = true;

				if (!IsPhoneValid)
					return LocalizationString.RegisterPage_PhoneNumberIncorrect;

				if (!IsPasswordValid)
					return LocalizationString.RegisterPage_PasswordLengthIncorrect;

				if (!IsPasswordConfirmValid)
					return LocalizationString.RegisterPage_PasswordsAreNotSame;

				return null;
			}
		}

		#endregion

		#region Methods

		public override async Task<bool> Init()
		{
			if (!await base.Init())
				return false;
				
			return await ExecuteBackgroundActionAsync(
					async () =>
						{
							// The phone field can be edited only when the settings say the user is
							// not registered.
							PhoneNumberEditable = !App.Settings.IsRegister;

							var countries = await App.RoamingService.GetCountryCode();
							Countries = countries.ToList();
							// FirstOrDefault leaves SelectedCountry null when no country is marked
							// as default.
							SelectedCountry = Countries.FirstOrDefault(x => x.IsDefault);
						});
		}

		private async Task DoRecoverPassword()
		{
			// An invalid form does nothing here; the bound ValidationMessage already tells the
			// user why.
			if (IsFormValid)
			{
				// The SMS permission is requested on every platform, but the receiver is started
				// only on Android and only when the permission is granted.
				if (await PermissionHelper.CheckAndRequestPermissionAsync(new Permissions.Sms()) ==
					PermissionStatus.Granted
					&& Device.RuntimePlatform == Device.Android)
					DependencyService.Get<Services.IUserConsentService>().StartSmsRetriverReceiver();

				await
					ExecuteBackgroundActionAsync(
						async () =>
							{
								bool checkRegistrationIsOk = true;

								try
								{
									checkRegistrationIsOk = await App.RoamingService.CheckRegistration(SelectedCountry.Code, PhoneNumber);
								}
								catch (ApiException)
								{
									// Any ApiException from the registration check counts as an
									// unknown number. The user therefore sees the same alert for a
									// failed lookup as for an unregistered phone.
									checkRegistrationIsOk = false;
								}

								if (!checkRegistrationIsOk)
								{
									await
										App.MessageBox.DisplayAlertAsync(
											LocalizationString.PasswordRecoveryPage_UnknowPhoneNumber,
											"",
											"ok");

									return;
								}

								// The popup receives the same country code, phone and password
								// used for the reset request.
								await App.RoamingService.ForgotPassword(SelectedCountry.Code, PhoneNumber, Password);
								await App.Nav.ShowFinishPasswordRecoveryPopup(SelectedCountry.Code, PhoneNumber, Password);
							});
			}
		}
		#endregion
	}
}
