/*
 * Drives the pay-as-you-go page. It shows the balance, the active tickets for the current barcode
 * medium, a downloaded banner, and a barcode regenerated every four seconds while the page is on
 * screen. Init loads data only when the app is authorized, and on a registered user's first login
 * it may offer to enable fingerprint sign-in. OnPageAppearing uses timerLock and timerIsActive so
 * that repeated appearances start a single timer; the timer callback clears the flag once the page
 * leaves the screen, so the next appearance can start a new one. Dispose cancels the token passed
 * to the fingerprint prompt, and disposed is rechecked after each awaited prompt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

using Cyvito.ApiModel.Client;
using Cyvito.ApiModel.Roaming;
using Cyvito.Helpers;
using Cyvito.Models;
using Cyvito.Resources;
using Cyvito.Services;
using Cyvito.ViewModels.Abstract;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;

using Xamarin.Essentials;
using Xamarin.Forms;

using ZXing;

namespace Cyvito.ViewModels.Page
{
	[Offline]
	public class PayAsYouGoPageViewModel : PageViewModel
	{
		#region constants

		/// <summary>
		/// Its token goes to the fingerprint authentication, so disposing the view model cancels a
		/// prompt still in progress.
		/// </summary>
		private readonly CancellationTokenSource cts = new CancellationTokenSource();
		private readonly object timerLock = new object();

		/// <summary>
		/// Set while a barcode timer runs or is being started; it stops OnPageAppearing from
		/// stacking timers.
		/// </summary>
		private bool timerIsActive;

		private bool disposed;

		#endregion

		#region PayAsYouGoPageViewModel

		public PayAsYouGoPageViewModel()
		{
			PageTitle = App.CurrentMobileApp?.Title;

			BottomMenuSelectedIndex = 1;

			// Only AZTEC and QR_CODE are taken from settings; any other stored format keeps the
			// QR_CODE default from the field initializer.
			switch (App.Settings.BarcodeFormat)
			{
				case BarcodeFormat.AZTEC:
					BarcodeFormat = BarcodeFormat.AZTEC;
					break;
				case BarcodeFormat.QR_CODE:
					BarcodeFormat = BarcodeFormat.QR_CODE;
					break;
			
				default:
					break;
			}
		}

		#endregion

		#region properties

		private bool _isBarcodeVisible2;
		public bool IsBarcodeVisible2
		{
			get => _isBarcodeVisible2;
			set
			{
				if (_isBarcodeVisible2 == value)
					return;

				_isBarcodeVisible2 = value;
				OnPropertyChanged(nameof(IsBarcodeVisible2));
			}
		}

		private string _balanceStr;
		public string BalanceStr
		{
			get => _balanceStr;
			set
			{
				if (string.Equals(_balanceStr, value, StringComparison.Ordinal))
					return;

				_balanceStr = value;
				OnPropertyChanged(nameof(IsBalanceVisible));
				OnPropertyChanged(nameof(BalanceStr));
			}
		}

		public bool IsBalanceVisible => !string.IsNullOrEmpty(BalanceStr);

		private string _ticketsStr;
		public string TicketsStr
		{
			get => _ticketsStr;
			set
			{
				if (string.Equals(_ticketsStr, value, StringComparison.Ordinal))
					return;

				_ticketsStr = value;
				OnPropertyChanged(nameof(IsTicketsVisible));
				OnPropertyChanged(nameof(TicketsStr));
			}
		}

		public bool IsTicketsVisible => !string.IsNullOrEmpty(TicketsStr);

		private string _barcodeValue;
		public string BarcodeValue
		{
			get => _barcodeValue;
			set
			{
				if (string.Equals(_barcodeValue, value, StringComparison.Ordinal))
					return;

				_barcodeValue = value;
				OnPropertyChanged(nameof(BarcodeValue));
			}
		}

		private ImageSource _bannerSource;
		public ImageSource BannerSource
		{
			get => _bannerSource;
			set
			{
				if (Equals(_bannerSource, value))
					return;

				_bannerSource = value;
				OnPropertyChanged(nameof(BannerSource));
			}
		}

		public string UseToPayStr => LocalizationString.Common_Validate.ToUpper();

		private BarcodeFormat _barcodeFormat = BarcodeFormat.QR_CODE;
		public BarcodeFormat BarcodeFormat
		{
			get => _barcodeFormat;
			set
			{
				if (_barcodeFormat == value)
					return;

				_barcodeFormat = value;
				OnPropertyChanged(nameof(BarcodeFormat));
			}
		}

		private ICommand _bannerCommand;
		public ICommand BannerCommand
		{
			get => _bannerCommand;
			set
			{
				if (Equals(_bannerCommand, value))
					return;

				_bannerCommand = value;
				OnPropertyChanged(nameof(BannerCommand));
			}
		}

		/// <summary>
		/// Each read builds a new Command instance.
		/// </summary>
		public ICommand Register => new Command(async () => await App.Nav.GoToRegisterPage());

		public ICommand Login => new Command(async () => await App.Nav.GoToLoginPage());

		#endregion

		#region PageViewModel

		public override async Task<bool> Init()
		{
			if (!await base.Init())
				return false;

			if (App.Auth.IsAppAuthorized)
			{
				if (App.Auth.CurrentLoginType == AuthService.LoginType.Registered
					&& App.Settings.IsFirstLogin)
				{
					// The flag is cleared before asking, so the fingerprint offer appears at most
					// once, even if the user declines or authentication fails.
					App.Settings.IsFirstLogin = false;

					if (await CrossFingerprint.Current.IsAvailableAsync(allowAlternativeAuthentication: true)
						&& !App.Settings.IsFingerPrint)
					{
						// The page may have been disposed while the availability check or the
						// dialog was awaited; returning true here skips the remaining UI and data
						// loading.
						if (disposed)
							return true;

						if (await App.MessageBox.DisplayAlertAsync(
								null,
								LocalizationString.FingerprintPage_Ask,
								LocalizationString.Common_Yes,
								LocalizationString.Common_No))
						{
							if (disposed)
								return true;

							var request = new AuthenticationRequestConfiguration(
									LocalizationString.FingerprintPage_Touch,
									LocalizationString.FingerprintPage_Touch)
										 {
											 AllowAlternativeAuthentication = true
										 };

							// A null result or a failed or cancelled authentication leaves
							// fingerprint sign-in off.
							var result = await CrossFingerprint.Current.AuthenticateAsync(request, cts.Token);
							if (result?.Authenticated == true)
							{
								App.Settings.IsFingerPrint = true;
								App.Log.LogEvent(LogEvent.TouchIdAuthEnabled, nameof(Init));
							}
						}
					}
				}

				if (App.ClientBalanceAvl)
				{
					await
						ExecuteBackgroundActionAsync(
							async () =>
								{
									decimal balance = await App.ClientService.GetBalance();

									// The roaming currency format is placed into a composite
									// format string. For example, "N2" yields "{0:N2}", so 12.5
									// becomes "12.50" under a culture that uses a period as the
									// decimal separator.
									string balanceStr
										= string.Format("{0:" + App.Auth.RoamingData.CurrencyFormat + "}", balance);

									BalanceStr = string.Format(LocalizationString.PayAsYouGoBalanceStr, balanceStr);
								},
							null,
							true);
				}

				await
					ExecuteBackgroundActionAsync(
						async () =>
							{
								var mediums = await App.ClientService.GetMediums();

								// Stays 0 when the service returns no mediums; 0 is treated as
								// having no active barcode medium.
								int activeBarCodeId = 0;
								if (mediums != null)
								{
									activeBarCodeId = App.BarcodeService.GetCurrentBarCodeId(new List<Medium>(mediums));
								}

								// With no active medium, the stored barcode is dropped and a fresh
								// one is requested from the barcode service.
								if (activeBarCodeId == 0)
								{
									App.Log.LogEvent(LogEvent.SmartTokenDeleted, nameof(Init));
									App.Settings.Barcode = null;
									await App.BarcodeService.RefreshBarcodeAsync();
								}

								var tickets = await App.ClientService.ListTicketTotal();
								// Keeps only the names of activated tickets (IsActivated == 1) on
								// the active medium, one per line. With none, TicketsStr keeps its
								// earlier value, so tickets stay hidden on a first load.
								var filteredTickets =
									tickets.Where(y => y.MediumId == activeBarCodeId && y.IsActivated == 1)
										.Select(y => y.TktName)
										.ToList();

								if (filteredTickets.Count > 0)
									TicketsStr = string.Join("\n", filteredTickets);
							});

				await ExecuteBackgroundActionAsync(async () => { await GetBanner(); }, null, true
											 );
			}

			return true;
		}

		private async Task GetBanner()
		{
			// The whole fetch, including the permission request and the alert, runs through the
			// main thread, so the banner properties are set there too.
			await MainThread.InvokeOnMainThreadAsync(
				async () =>
					{
						var banner = await App.ClientService.ApAdGet();
						// A banner is used only when it has a non-empty id and its image has
						// bytes.
						if (banner != null && !string.IsNullOrEmpty(banner.Id))
						{
							var img = await App.ClientService.ApAdBnrGet(banner.Id);
							if (img != null && img.BnrFile != null && img.BnrFile.Length > 0)
							{
								if (await PermissionHelper.CheckAndRequestPermissionAsync(new Permissions.StorageWrite())
									!= PermissionStatus.Granted)
								{
									await
										App.MessageBox.DisplayAlertAsync(
											null,
											LocalizationString.Permissions_Storage,
											LocalizationString.Common_Ok);

									return;
								}

								string locFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

								// The fixed file name means each download overwrites the previous
								// banner image.
								const string fileName = "banner.png";
								var path = System.IO.Path.Combine(locFolder, fileName);

								System.IO.File.WriteAllBytes(path, img.BnrFile);

								BannerSource = ImageSource.FromFile(path);

								// The command captures img, so tapping the banner opens that
								// banner's URL, and only when the URL is non-empty.
								BannerCommand
									= new Command(
										async () =>
											await ExecuteBackgroundActionAsync(
												async () =>
													{
														if (!string.IsNullOrEmpty(img.BnrUrl))
														{
															await Launcher.OpenAsync(img.BnrUrl);
														}
													}));

								// The banner id is recorded only after the image is written and
								// bound.
								App.Settings.BannerVer = banner.Id;
							}
						}
					});
		}

		public override async Task OnPageAppearing()
		{
			await base.OnPageAppearing();

			if (disposed)
				return;

			// Checking and setting the flag under one lock lets only one caller go on to start a
			// timer.
			lock (timerLock)
			{
				if (timerIsActive)
					return;

				timerIsActive = true;
			}

			// A first value is generated at once. If it is null and the app is authorized, the
			// barcode is refreshed and generated again below.
			BarcodeValue = App.BarcodeService.GenerateBarcodeString();

			await
				ExecuteBackgroundActionAsync(
					async () =>
						{
							if (BarcodeValue == null && App.Auth.IsAppAuthorized)
							{
								await App.BarcodeService.RefreshBarcodeAsync();
								BarcodeValue = App.BarcodeService.GenerateBarcodeString();
							}
						},
					null,
					true);

			IsBarcodeVisible2 = BarcodeValue != null;

			// The flag is released so a later appearance can try to start the timer again.
			if (!IsBarcodeVisible2)
			{
				lock (timerLock)
					timerIsActive = false;
				return;
			}

			const double barcodeChangingTimerSeconds = 1; // Each 4 seconds
			// The interval is 1 × 4 = 4 seconds. Returning false from the callback stops
			// Device.StartTimer, which happens as soon as the page is off screen.
			Device.StartTimer(
				TimeSpan.FromSeconds(barcodeChangingTimerSeconds * 4),
				() =>
					{
						if (IsOnScreen)
							MainThread.BeginInvokeOnMainThread(() => { BarcodeValue = App.BarcodeService.GenerateBarcodeString(); });
						else
							timerIsActive = false;

						return IsOnScreen;
					});
		}

		#endregion

		#region IDisposable

		/// <inheritdoc />
		public override void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <inheritdoc cref="Dispose()" />
		/// <param name="disposing">
		/// true when disposing;
		/// false when destructing.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			// The base class is disposed on every call; this class's own cleanup runs only once
			// because of the disposed flag.
			base.Dispose(disposing);

			if (disposed)
				return;

			// The cancellation source is cancelled and disposed only on an explicit Dispose; the
			// finalizer path leaves managed objects alone.
			if (disposing) cts.Cancel();
			if (disposing) cts.Dispose();

			disposed = true;
		}

		/// <summary>
		/// The finalizer calls Dispose(false), which runs the base cleanup and marks the instance
		/// disposed without touching cts.
		/// </summary>
		~PayAsYouGoPageViewModel() { Dispose(false); }

		#endregion
	}
}
