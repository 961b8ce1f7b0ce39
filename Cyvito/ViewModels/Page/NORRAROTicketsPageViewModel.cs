/*
 * Loads the user's tickets from App.ClientService, groups and orders them, and adds medium names
 * and type pictures before publishing them as Items for the list. It also sets the empty-list
 * placeholder and the login button. Init runs InitTickets after the base setup succeeds, and a
 * refresh message from NORRAROTicketDetailPageViewModel reruns it. The MessagingCenter
 * subscription made in the constructor is removed in Dispose, and OnPageAppearing clears the
 * selection so the same ticket can be chosen again.
 */
using Cyvito.ApiModel.Client;
using Cyvito.Models;
using Cyvito.Resources;
using Cyvito.ViewModels.Abstract;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms; 

namespace Cyvito.ViewModels.Page
{
	[Offline]
	public class NORRAROTicketsPageViewModel : PageViewModel
	{
		IEnumerable<Medium> mediums;
		Dictionary<int, string> _mediumPictures;
		bool disposed;

		ObservableCollection<TicketViewModel> _items = new ObservableCollection<TicketViewModel>();
		public ObservableCollection<TicketViewModel> Items { get => _items; set { if (Equals(Items, value)) return; _items = value; OnPropertyChanged(); } }
		TicketViewModel _selectedTicket;
		public TicketViewModel SelectedTicket { get => _selectedTicket; set { if (Equals(_selectedTicket, value)) return; _selectedTicket = value; OnPropertyChanged(); } }

		ICommand _ticketSelectedCommand;
		public ICommand TicketSelectedCommand { get => _ticketSelectedCommand; set { if (Equals(_ticketSelectedCommand, value)) return; _ticketSelectedCommand = value; OnPropertyChanged(); } }
		ICommand _buyTicketsCommand;
		public ICommand BuyTicketsCommand { get => _buyTicketsCommand; set { if (Equals(_buyTicketsCommand, value)) return; _buyTicketsCommand = value; OnPropertyChanged(); } }
		
		bool _isPlaceholderVisible;
		public bool IsPlaceholderVisible { get => _isPlaceholderVisible; set { if (_isPlaceholderVisible == value) return; _isPlaceholderVisible = value; OnPropertyChanged(); } }

		bool _isLoginButtonVisible;
		public bool IsLoginButtonVisible { get => _isLoginButtonVisible; set { if (_isLoginButtonVisible == value) return; _isLoginButtonVisible = value; OnPropertyChanged(); } }

		public ICommand LoginCommand { get; } = new Command(async () => await App.Nav.GoToLoginPage());
		public ICommand RegisterCommand { get; } = new Command(async () => await App.Nav.GoToRegisterPage());

		public NORRAROTicketsPageViewModel()
		{
			PageTitle = LocalizationString.TicketsPage_Title;
			BottomMenuSelectedIndex = 0;
			// The list runs it on every selection change, also when OnPageAppearing clears the selection.
			TicketSelectedCommand = new Command(async () => { if (SelectedTicket != null) await App.Nav.GoToNORRAROTicketDetailPage(SelectedTicket); });
			BuyTicketsCommand = new Command(async () => await App.Nav.GoToNORRAROBuyTicketPage());
			// Reloads the whole list whenever the detail page view model sends the refresh
			// message; Dispose removes this subscription.
			MessagingCenter.Subscribe<NORRAROTicketDetailPageViewModel>(this, $"{MsgCenterMsg.MSG_REFRESH_TICKETS}", async (_) => await InitTickets());
		}

		public override async Task<bool> Init()
		{
			if (!await base.Init()) return false;
			return await InitTickets();
		}

		async Task<bool> InitTickets()
		{
			// Clears the list first so old tickets disappear; if the fetch returns null or no
			// tickets, Items stays empty.
			Items = new ObservableCollection<TicketViewModel>();
			var result = await ExecuteBackgroundActionAsync(async () =>
			{
				mediums = await App.ClientService.GetMediums(); //get all mediums at first
				var mediumTypes = await App.ClientService.ListIdType();
				// When the type list is null, _mediumPictures keeps whatever an earlier load put
				// there, or stays null.
				if (mediumTypes != null)
					_mediumPictures = mediumTypes.ToDictionary(x => x.Id, x => x.Picture);

				var tickets = await App.ClientService.ListTicketTotal();
				if (tickets != null && tickets.Count > 0)
				{
					// Groups by TktId, puts IsTrip false before true inside each group, and puts
					// groups whose first ticket is activated first. Tickets is a deferred Select,
					// so the view models that the foreach below adds are new instances, not the
					// ones First() built for ordering.
					var ticketGroups = tickets.GroupBy(x => x.TktId).Select(group => new
					{
						GroupId = group.Key,
						Tickets = group.OrderBy(x => x.IsTrip).Select(x => new TicketViewModel(x))
					}).OrderByDescending(group => group.Tickets.First().IsActivated);

					var ticketResult = new ObservableCollection<TicketViewModel>();
					foreach (var ticketGroup in ticketGroups)
					{
						foreach (var ticket in ticketGroup.Tickets)
						{
							if (ticket.MediumId > 0)
							{
								var medium = mediums
											.Where(x => x.Id == ticket.MediumId)
											.FirstOrDefault();
								if (medium != null)
								{
									// The label uses UserName, else DisplayNumber, else Name, then
									// the id; for example, an empty UserName, DisplayNumber "123"
									// and Id 5 give "123 (#5)".
									ticket.MediumName = $"{((!string.IsNullOrEmpty(medium.UserName)) ? medium.UserName : ((!string.IsNullOrEmpty(medium.DisplayNumber)) ? medium.DisplayNumber : medium.Name))} (#{ medium.Id})";
									ticket.MediumBase64Image = GetMediumPicture(medium.TypeId);
								}
							}
							ticketResult.Add(ticket);
						}
					}
					Items = ticketResult;
				}
				// The placeholder shows only when the fetch returned an empty list; a null result
				// leaves it hidden.
				IsPlaceholderVisible = (tickets != null) ? tickets.Count == 0 : false;
			});
			// A failed background action returns false before the login button is updated.
			if (!result) return false;
			// The button shows only for an anonymous login with no tickets loaded.
			IsLoginButtonVisible = App.Auth.IsLoginAnonymous ? (Items != null && Items.Count == 0) : false;
			return true;
		}

		public override async Task OnPageAppearing()
		{
			await base.OnPageAppearing();
			// A disposed page view model does not touch its state.
			if (disposed) return;
			if (SelectedTicket != null) SelectedTicket = null;
		}
		string GetMediumPicture(int typeId)
		{
			// Returns an empty string when the type map is missing or has no entry for typeId.
			return (_mediumPictures == null || !_mediumPictures.TryGetValue(typeId, out string picture)) ? "" : picture;
		}

		#region IDisposable Support
		public override void Dispose()
		{
			Dispose(true); GC.SuppressFinalize(this);
		}
		/// <summary>
		/// The base is disposed on every call, but the unsubscribe runs only once and only on an
		/// explicit Dispose, not from the finalizer.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (!disposed)
			{
				if (disposing)
				{
					MessagingCenter.Unsubscribe<NORRAROTicketDetailPageViewModel>(this, $"{MsgCenterMsg.MSG_REFRESH_TICKETS}");
				}
				disposed = true;
			}
		}
		~NORRAROTicketsPageViewModel() { Dispose(false); }
		#endregion
	}
}
