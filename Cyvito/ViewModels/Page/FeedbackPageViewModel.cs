/*
 * Drives the feedback form. Init loads the subject list and prefills the e-mail from personal
 * data; the user may attach up to two images, in slots 0 and 1; SubmitHandler sends text, subject,
 * e-mail, images, phone and region through ClientService.Issues. IsSubmitEnabled stays false until
 * the e-mail passes EmailHelper, the text is non-empty and a subject is picked, and the setters of
 * those three re-raise it. Image bytes are kept in img1/img2 for upload, while FileData and
 * FileSelected drive the preview. Both picking an image and a failed send snapshot the form fields
 * and assign them back after a short wait.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using Cyvito.Helpers;
using Cyvito.Models;
using Cyvito.Resources;
using Cyvito.ViewModels.Abstract;
using Xamarin.Forms;
using ApiSubjectsResponse = Cyvito.ApiModel.Client.SubjectsResponse;
using ApiPersDataResponse = Cyvito.ApiModel.Client.PersDataResponse;
using Xamarin.Essentials;
using Cyvito.Services;
using System.Linq;

namespace Cyvito.ViewModels.Page
{
	public class FeedbackPageViewModel : PageViewModel
	{
		/// <summary>
		/// Upper limit, in bytes, checked after resizing; larger images are rejected with a message
		/// that shows their size.
		/// </summary>
		const int maxFileSize = 8192000;

		public FeedbackPageViewModel()
		{
			PageTitle = LocalizationString.HelpdeskPage_Title;

			// Null support contacts become empty strings, so bound labels never get null.
			SupportPhone = App.Auth.RoamingData.SupPhone ?? "";

			SupportEmail = App.Auth.RoamingData.SupMail ?? "";

			// The numbered commands differ only in the slot index they pass: 0 for the first
			// image, 1 for the second.
			FileAddCommand1 = new Command(async () => await FileAddHandler(0));

			FileAddCommand2 = new Command(async () => await FileAddHandler(1));

			FileRemoveCommand1 = new Command(() => FileRemoveHandler(0));

			FileRemoveCommand2 = new Command(() => FileRemoveHandler(1));

			SubmitCommand = new Command(async () => await SubmitHandler());

			CancelCommand = new Command(async () => await CancelHandler());

			// Reload reruns the whole Init, base check included, so the page can retry a failed
			// load.
			Reload = new Command(async () => await Init());

            SupportEmailCommand = new Command(SupportEmailHandler);
		}

		#region FileAdd Commands

		private bool fileSelected1;

		public ICommand FileAddCommand1 { get; }

		public bool FileSelected1
		{
			get => fileSelected1;
			set
			{
				if (fileSelected1 == value)
					return;

				fileSelected1 = value;
				OnPropertyChanged(nameof(FileSelected1));
			}
		}


		private bool fileSelected2;

		public ICommand FileAddCommand2 { get; }

		public bool FileSelected2
		{
			get => fileSelected2;
			set
			{
				if (fileSelected2 == value)
					return;

				fileSelected2 = value;
				OnPropertyChanged(nameof(FileSelected2));
			}
		}

		#endregion

		#region FileRemove Commands

		public ICommand FileRemoveCommand1 { get; }

		public ICommand FileRemoveCommand2 { get; }

		#endregion

		#region FileData

		private ImageSource fileData1;

		public ImageSource FileData1
		{
			get => fileData1;
			set
			{
				if (Equals(fileData1, value))
					return;

				fileData1 = value;
				OnPropertyChanged(nameof(FileData1));
			}
		}

		private ImageSource fileData2;

		public ImageSource FileData2
		{
			get => fileData2;
			set
			{
				if (Equals(fileData2, value))
					return;

				fileData2 = value;
				OnPropertyChanged(nameof(FileData2));
			}
		}

		#endregion

		#region Submit / Cancel

		public ICommand SubmitCommand { get; }

		public ICommand CancelCommand { get; }
		#endregion

		/// <summary>
		/// The lambda reads SupPhone when the command runs, not when the view model is built.
		/// </summary>
		public ICommand SupportPhoneCommand { get; } = new Command(async () => await Launcher.OpenAsync("tel:" + App.Auth.RoamingData.SupPhone));

		private ICommand reload;
		public ICommand Reload
		{
			get => reload;
			set
			{
				if (Equals(reload, value))
					return;

				reload = value;
				OnPropertyChanged(nameof(Reload));
			}
		}

		public ICommand SupportEmailCommand { get; }

		private string supportPhone;

		public string SupportPhone
		{
			get => supportPhone;
			set
			{
				if (string.Equals(supportPhone, value, StringComparison.Ordinal))
					return;

				supportPhone = value;
				OnPropertyChanged(nameof(SupportPhone));
			}
		}

		private string supportEmail;

		public string SupportEmail
		{
			get => supportEmail;
			set
			{
				if (string.Equals(supportEmail, value, StringComparison.Ordinal))
					return;

				supportEmail = value;
				OnPropertyChanged(nameof(SupportEmail));
			}
		}


		private string feedbackText;

		public string FeedbackText
		{
			get => feedbackText;
			set
			{
				if (string.Equals(feedbackText, value, StringComparison.Ordinal))
					return;

				feedbackText = value;
				OnPropertyChanged(nameof(IsSubmitEnabled));
				OnPropertyChanged(nameof(FeedbackText));
			}
		}

		private string email;

		public string Email
		{
			get => email;
			set
			{
				if (string.Equals(email, value, StringComparison.Ordinal))
					return;

				email = value;
				OnPropertyChanged(nameof(IsEmailValid));
				OnPropertyChanged(nameof(IsSubmitEnabled));
				OnPropertyChanged(nameof(Email));
			}
		}

		/// <summary>
		/// Example: a valid e-mail with the text "Hi" but no subject gives false; picking a subject
		/// raises the change and the result turns true.
		/// </summary>
		public bool IsSubmitEnabled => IsEmailValid
			&& !string.IsNullOrEmpty(FeedbackText)
			&& SelectedTheme != null;

		public bool IsEmailValid => EmailHelper.IsEmailValid(Email);

		private List<ApiSubjectsResponse> themes;

		public List<ApiSubjectsResponse> Themes
		{
			get => themes;
			set
			{
				if (Equals(Themes, value))
					return;

				themes = value;
				OnPropertyChanged(nameof(Themes));
			}
		}

		private ApiSubjectsResponse selectedTheme;

		public ApiSubjectsResponse SelectedTheme
		{
			get => selectedTheme;
			set
			{
				if (Equals(selectedTheme, value))
					return;

				selectedTheme = value;
				OnPropertyChanged(nameof(IsSubmitEnabled));
				OnPropertyChanged(nameof(SelectedTheme));
			}
		}

		/// <summary>
		/// Raw image bytes sent with the issue; null means the slot is empty.
		/// </summary>
		public byte[] img1, img2;

		public override async Task<bool> Init()
		{
			if (!await base.Init())
				return false;

			if (!await ExecuteBackgroundActionAsync(async () =>
			{
				// The subjects are copied into a List for binding; Email is overwritten with the
				// server value, or null if PersData returns null.
				var themes = await App.ClientService.GetSubjects();
				Themes = themes.ToList();

				var persData = await App.ClientService.PersData();
				Email = persData?.Email;
			}))
			{
				return false;
			}

			return true;
		}

		private async Task SubmitHandler()
		{
			// Snapshot of the form, written back if the send fails.
			var _selectedTheme = SelectedTheme;
			var _email = Email;
			var _feedbackText = FeedbackText;

			if (await ExecuteBackgroundActionAsync(async () =>
			{
				// Reads the live properties rather than the snapshot; SelectedTheme is
				// dereferenced, so it must be set, which IsSubmitEnabled requires.
				await App.ClientService.Issues(
					Email,
					SelectedTheme.SubjectName,
					SelectedTheme.SubjectId,
					FeedbackText,
					img1,
					img2,
					Helpers.PhoneHelper.PhoneNumberForTicketDetails(App.Settings.CountryCode, App.Settings.UserPhone),
					App.Auth.RoamingData.CurRegionName);
			}))
			{
				await App.MessageBox.DisplayAlertAsync(LocalizationString.FeedbackPage_MessageSent, null, LocalizationString.Common_Ok);
				await App.Nav.PopAsync();
			}
			else
			{
				// On failure the page stays open; after a 500 ms wait the snapshot values are
				// assigned back, so the user can retry with the same input.
				await Task.Delay(500);
				SelectedTheme = _selectedTheme;
				Email = _email;
				FeedbackText = _feedbackText;
			}
		}

		private async Task CancelHandler()
		{
			if (await App.MessageBox.DisplayAlertAsync(null, LocalizationString.FeedbackPage_Cancel,
					LocalizationString.Common_Yes, LocalizationString.Common_No))
			{
				// Clearing e-mail, text and subject turns IsSubmitEnabled false; both image slots
				// are emptied as well.
				Email = null;
				FeedbackText = null;
				SelectedTheme = null;
				FileRemoveHandler(0);
				FileRemoveHandler(1);
			}
		}

		private async Task FileAddHandler(int fileIndex)
		{
			PicturePickerResult res = null;
			// Returns with nothing changed if the picker action fails or no image is picked (null
			// result).
			if (await ExecuteBackgroundActionAsync(async () => res = await DependencyService.Get<IPicturePicker>().GetImageStreamAsync()) == false || res == null)
				return;

			var _selectedTheme = SelectedTheme;
			var _email = Email;
			var _feedbackText = FeedbackText;

			byte[] bytes = null;
			// Resizing runs on a thread-pool thread with 2000 by 2000 passed to ResizeImage; a
			// failure or a null result leaves the slot as it was.
			if (await ExecuteBackgroundActionAsync(async () => await Task.Run(() => bytes = DependencyService.Get<IPicturePicker>().ResizeImage(res.Result, 2000, 2000))) == false || bytes == null)
				return;

			// The values captured before resizing are assigned back after a 500 ms wait.
			await Task.Delay(500);
			SelectedTheme = _selectedTheme;
			Email = _email;
			FeedbackText = _feedbackText;

			// Example: a 9,000,000-byte result exceeds 8192000, so the alert shows "[9000000
			// bytes]" and neither slot is touched.
			if (bytes.Length > maxFileSize)
			{
				await App.MessageBox.DisplayAlertAsync(
					LocalizationString.FeedbackPage_MaxFileSize,
					$"[{bytes.Length} bytes]",
					LocalizationString.Common_Ok
				);

				return;
			}

			// Any index other than 0 or 1 stores nothing.
			if (fileIndex == 0)
			{
				img1 = bytes;
				FileSelected1 = true;
				// The factory reads the img1 field each time it runs, not the bytes held at this
				// moment.
				FileData1 = ImageSource.FromStream(() => new MemoryStream(img1));
			}
			else if (fileIndex == 1)
			{
				img2 = bytes;
				FileSelected2 = true;
				FileData2 = ImageSource.FromStream(() => new MemoryStream(img2));
			}
		}


		/// <summary>
		/// Resets the flag, preview and bytes of a slot so nothing from it is sent on submit; any
		/// other index does nothing.
		/// </summary>
		private void FileRemoveHandler(int fileIndex)
		{
			if (fileIndex == 0)
			{
				FileSelected1 = false;
				FileData1 = null;
				img1 = null;
			}
			else if (fileIndex == 1)
			{
				FileSelected2 = false;
				FileData2 = null;
				img2 = null;
			}
		}

		/// <summary>
		/// An async void command handler; any exception from Launcher.OpenAsync is swallowed, so a
		/// failed launch leaves the page unchanged.
		/// </summary>
		async void SupportEmailHandler()
		{
			try
			{
				await Launcher.OpenAsync($"mailto:{App.Auth.RoamingData.SupMail}");
			}
			catch { }
		}
	}
}
