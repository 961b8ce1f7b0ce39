/*
 * Shows the user's fare concession. Init loads the privilege categories, then InitPersData fetches
 * personal data and fills the bindable category, document and photo properties from it.
 * InitPersData runs again whenever a PrivPageViewModel sends the refresh message, so the page
 * re-reads data after a change made there. Each run first resets the fields, so values from the
 * previous load don't linger. The subscription made in the constructor is removed in Dispose(bool)
 * only when disposing is true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Cyvito.ApiModel.Client;
using Cyvito.Helpers;
using Cyvito.Models;
using Cyvito.Resources;
using Cyvito.Services;
using Cyvito.ViewModels.Abstract;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Page
{
	public class ConsessionPageViewModel : PageViewModel
	{
		/// <summary>
		/// Loaded in Init before the first InitPersData call, which looks up the category name in
		/// it.
		/// </summary>
		private IReadOnlyCollection<Priv> privs;
		private PersDataResponse persData;
		private bool disposed;

		private string category;

		public ICommand PrivCommand { get; }

		public string Category
		{
			get => category;
			set
			{
				if (category == value)
					return;

				category = value;
				OnPropertyChanged(nameof(Category));
			}
		}

		private int? docType;

		public int? DocType
		{
			get => docType;
			set
			{
				if (docType == value)
					return;

				docType = value;
				OnPropertyChanged(nameof(IsDocVisible));
				OnPropertyChanged(nameof(DocType));
			}
		}

		private string docNum;

		public string DocNum
		{
			get => docNum;
			set
			{
				if (docNum == value)
					return;

				docNum = value;
				OnPropertyChanged(nameof(DocNum));
			}
		}

		private string docSer;

		public string DocSer
		{
			get => docSer;
			set
			{
				if (docSer == value)
					return;

				docSer = value;
				OnPropertyChanged(nameof(DocSer));
			}
		}

		private DateTime? docValidTo;

		public DateTime? DocValidTo
		{
			get => docValidTo;
			set
			{
				if (docValidTo == value)
					return;

				docValidTo = value;
				OnPropertyChanged(nameof(DocValidToStr));
				OnPropertyChanged(nameof(DocValidTo));
			}
		}

		/// <summary>
		/// Uses the current culture's short date pattern; a null date gives an empty string.
		/// </summary>
		public string DocValidToStr => $"{DocValidTo:d}";

		public bool IsDocVisible => DocType != null;

		private ImageSource photoSource;

		public ImageSource PhotoSource
		{
			get => photoSource;
			set
			{
				if (Equals(photoSource, value))
					return;

				photoSource = value;
				OnPropertyChanged(nameof(IsPhotoVisible));
				OnPropertyChanged(nameof(PhotoSource));
			}
		}

		public bool IsPhotoVisible => PhotoSource != null;

		/// <summary>
		/// Shown only when personal data has loaded and PhotoChange equals 1; InitPersData
		/// re-raises it after each load.
		/// </summary>
		public bool IsPrivButtonVisible => persData != null && persData.PhotoChange == 1;

		public ConsessionPageViewModel()
		{
			PageTitle = LocalizationString.Common_Concession;

			PrivCommand = new Command(async () => await App.Nav.GoToPrivPage());

			// Each refresh message from the privileges page reloads personal data, keeping this
			// page in step.
			MessagingCenter.Subscribe<PrivPageViewModel>(this, $"{MsgCenterMsg.MSG_REFRESH_PERSDATA}", async _ =>
			{
				await InitPersData();
			});
		}



		public override async Task<bool> Init()
		{
			if (!await base.Init())
				return false;

			// Categories are loaded first so InitPersData has a list to search; if the background
			// action reports failure, Init returns false.
			if (!await ExecuteBackgroundActionAsync(async () =>
			{
				privs = await App.ClientService.ListPrivCateg();
				await InitPersData();
			}))
			{
				return false;
			}

			return true;
		}

		private async Task InitPersData()
		{
			await ExecuteBackgroundActionAsync(async () =>
			{
				persData = await App.ClientService.PersData();
				OnPropertyChanged(nameof(IsPrivButtonVisible));
				// Defaults for a user without a concession; the block below overwrites them only
				// when PrivCateg is positive.
				Category = LocalizationString.Common_FullFare;
				DocNum = "";
				DocSer = "";
				DocValidTo = null;
				PhotoSource = null;

				// A null category counts as 0, which means no concession.
				var privCatId = persData.PrivCateg ?? 0;

				if (privCatId > 0)
				{
					var priv = privs.Where(x => x.Priv_id == privCatId)
						.FirstOrDefault();

					// If the id isn't in the list, the full-fare label set above stays.
					if (priv != null)
						Category = priv.Priv_name;

					DocType = persData.DocType;

					// A lifted comparison: a null DocType gives false, so the document fields stay
					// empty.
					if (DocType > 0)
					{
						DocNum = persData.DocNum;
						DocSer = persData.DocSer;
						DocValidTo = persData.DocValidTo;
					}

					if (persData.Photo != null)
						PhotoSource = ImageSource.FromStream(() => new MemoryStream(persData.Photo));

				}
			});
		}

		#region Dispose Region

		public override void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			// The flag limits the unsubscribe to one run even if Dispose is called again.
			if (!disposed)
			{
				if (disposing)
					MessagingCenter.Unsubscribe<PrivPageViewModel>(this, $"{MsgCenterMsg.MSG_REFRESH_PERSDATA}");

				disposed = true;
			}
		}

		~ConsessionPageViewModel()
		{
			// From the finalizer disposing is false, so only the base cleanup runs and the
			// unsubscribe is skipped.
			Dispose(false);
		}

		#endregion
	}
}
