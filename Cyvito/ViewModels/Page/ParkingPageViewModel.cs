/*
 * Drives the parking page: it loads the user's active parking tickets, counts each ticket's
 * remaining seconds down once a second while the page is on screen, and offers finishing,
 * prolonging and starting a parking session. Tickets are reloaded on every appearing, after a
 * ticket is finished, and when either popup view model sends the start-parking message. Each
 * ticket gets its own finish and prolong commands bound to this page. Dispose detaches those
 * commands and the message subscriptions, and after disposal the handlers return without doing
 * anything.
 */
namespace Cyvito.ViewModels.Page
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Cyvito.ApiModel.Client.Parking;
    using Cyvito.Models;
    using Cyvito.Services;
    using Cyvito.ViewModels.Popup;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    public class ParkingPageViewModel : Abstract.PageViewModel
    {
        /// <summary>
        /// Guards timerIsActive, so repeated appearings start at most one countdown timer at a
        /// time.
        /// </summary>
        private readonly object timerLock = new object();
        private bool timerIsActive = false;
        private ObservableCollection<ParkingTicketViewModel> items = new ObservableCollection<ParkingTicketViewModel>();
        private ParkingTicketViewModel selectedItem;
        private ICommand ticketSelectedCommand;
        private ICommand startCommand;
        /// <summary>
        /// The navigation commands need no instance state, so they are created here as field
        /// initializers. Commands that use this instance are built in the constructor or per
        /// ticket.
        /// </summary>
        private ICommand vehiclesCommand = new Command(async () =>
        {
            await App.Nav.GoToVehiclesPage();
        });
        private ICommand parkingPermitsCommand = new Command(async () =>
        {
            await App.Nav.GoToParkingPermitsPage();
        });
        private bool isPlaceholderVisible;

        /// <summary>
        /// Set by Dispose and checked by the appearing and command handlers, so calls that arrive
        /// after disposal are ignored.
        /// </summary>
        private bool disposed;

        public ParkingPageViewModel()
        {
            this.PageTitle = Resources.LocalizationString.Common_Parking;
            this.StartCommand = new Command(async () => await this.StartHandler());

            // Both popup view models publish under the same message key. Subscribing once per
            // sender type means that either a started or a prolonged parking reloads the ticket
            // list.
            MessagingCenter.Subscribe<StartParkingPopupViewModel>(this, string.Format("{0}", MsgCenterMsg.MSG_START_PARKING), async _ => await this.InitTickets());
            MessagingCenter.Subscribe<ProlongParkingPopupViewModel>(this, string.Format("{0}", MsgCenterMsg.MSG_START_PARKING), async _ => await this.InitTickets());
        }

        public ObservableCollection<ParkingTicketViewModel> Items
        {
            get
            {
                return this.items;
            }

            set
            {
                if (object.Equals(this.Items, value))
                {
                    return;
                }

                this.items = value;
                this.OnPropertyChanged(nameof(this.Items));
            }
        }

        public ParkingTicketViewModel SelectedItem
        {
            get
            {
                return this.selectedItem;
            }

            set
            {
                if (object.Equals(this.selectedItem, value))
                {
                    return;
                }

                this.selectedItem = value;
                this.OnPropertyChanged(nameof(this.SelectedItem));
            }
        }

        public ICommand TicketSelectedCommand
        {
            get
            {
                return this.ticketSelectedCommand;
            }

            set
            {
                if (object.Equals(this.ticketSelectedCommand, value))
                {
                    return;
                }

                this.ticketSelectedCommand = value;
                this.OnPropertyChanged(nameof(this.TicketSelectedCommand));
            }
        }

        public ICommand StartCommand
        {
            get
            {
                return this.startCommand;
            }

            set
            {
                if (object.Equals(this.startCommand, value))
                {
                    return;
                }

                this.startCommand = value;
                this.OnPropertyChanged(nameof(this.StartCommand));
            }
        }

        public ICommand VehiclesCommand
        {
            get
            {
                return this.vehiclesCommand;
            }

            set
            {
                if (object.Equals(this.vehiclesCommand, value))
                {
                    return;
                }

                this.vehiclesCommand = value;
                this.OnPropertyChanged(nameof(this.VehiclesCommand));
            }
        }

        public ICommand ParkingPermitsCommand
        {
            get
            {
                return this.parkingPermitsCommand;
            }

            set
            {
                if (object.Equals(this.parkingPermitsCommand, value))
                {
                    return;
                }

                this.parkingPermitsCommand = value;
                this.OnPropertyChanged(nameof(this.ParkingPermitsCommand));
            }
        }

        public bool IsPlaceholderVisible
        {
            get
            {
                return this.isPlaceholderVisible;
            }

            set
            {
                if (this.isPlaceholderVisible == value)
                {
                    return;
                }

                this.isPlaceholderVisible = value;
                this.OnPropertyChanged(nameof(this.IsPlaceholderVisible));
            }
        }

        private async Task<bool> InitTickets()
        {
            // Items is emptied before the request, so if the load fails the list stays empty
            // rather than showing stale tickets.
            this.Items = new ObservableCollection<ParkingTicketViewModel>();
            if (await this.ExecuteBackgroundActionAsync(async () =>
            {
                var listResponse = await App.ClientService.ListParking();
                if (listResponse != null && listResponse.Count > 0)
                {
                    this.Items = new ObservableCollection<ParkingTicketViewModel>(
                        listResponse.Select(x => new ParkingTicketViewModel(x)));
                    foreach (var item in this.Items)
                    {
                        // Each lambda captures its own ticket, so each command acts on the ticket
                        // it was created for. These closures also reference this page, and Dispose
                        // clears them again.
                        item.FinishCommand = new Command(async () => await this.FinishHandler(item));
                        item.ProlongCommand = new Command(async () => await this.ProlongHandler(item));
                    }
                }

                // A null response gives false, an empty list gives true and a list of three
                // tickets gives false. The placeholder therefore shows only when the service
                // answered with zero tickets.
                this.IsPlaceholderVisible = listResponse != null && listResponse.Count == 0;
            }) == false)
            {
                return false;
            }

            return true;
        }

        public override async Task OnPageAppearing()
        {
            await base.OnPageAppearing();

            if (this.disposed)
            {
                return;
            }

            if (this.SelectedItem != null)
            {
                this.SelectedItem = null;
            }

            // Tickets are reloaded before the timer check, so every appearing refreshes the list
            // even when a timer is already running.
            await this.InitTickets();

            lock (this.timerLock)
            {
                if (this.timerIsActive)
                {
                    return;
                }

                this.timerIsActive = true;
            }

            // Ticks every second. Returning IsOnScreen stops the timer on the first tick after the
            // page leaves the screen, and that tick clears timerIsActive so the next appearing can
            // start a new timer.
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                if (this.IsOnScreen)
                {
                    // The countdown runs on the main thread. A ticket with SecLeft 2 reads 1 after
                    // one tick and 0 after the next, and on that second tick its Status becomes 3.
                    // A ticket already at 0 is set to Status 3 again on every tick.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        if (this.Items?.Count > 0)
                        {
                            foreach (var item in this.Items)
                            {
                                if (item.SecLeft > 0)
                                {
                                    item.SecLeft -= 1;
                                }
                                if (item.SecLeft == 0)
                                {
                                    item.Status = 3;
                                }
                            }
                        }
                    });
                }
                else
                {
                    this.timerIsActive = false;
                }

                return this.IsOnScreen;
            });
        }

        /// <summary>
        /// Asks for a yes/no confirmation. Only Yes closes the ticket on the server by its PrkId
        /// and then reloads the list.
        /// </summary>
        private async Task FinishHandler(ParkingTicketViewModel ticket)
        {
            if (this.disposed)
            {
                return;
            }

            if (await App.MessageBox.DisplayAlertAsync(null, Resources.LocalizationString.Common_AreYouSure, Resources.LocalizationString.Common_Yes, Resources.LocalizationString.Common_No))
            {
                await this.ExecuteBackgroundActionAsync(async () =>
                {
                    await App.ClientService.SetParkingClose(ticket.PrkId);
                    await this.InitTickets();
                });
            }
        }

        /// <summary>
        /// Only opens the prolong popup for this ticket's PrkId; this method does not reload the
        /// tickets itself.
        /// </summary>
        private async Task ProlongHandler(ParkingTicketViewModel ticket)
        {
            if (this.disposed)
            {
                return;
            }

            await App.Nav.ShowProlongParkingPopup(ticket.PrkId);
        }

        /// <summary>
        /// Loads the vehicle list first, and an empty list stops here without opening the start
        /// popup.
        /// </summary>
        private async Task StartHandler()
        {
            if (this.disposed)
            {
                return;
            }

            await this.ExecuteBackgroundActionAsync(async () =>
            {
                var vehicleList = await App.ClientService.ListVehicle();

                if (vehicleList?.Count == 0)
                {
                    return;
                }

                await App.Nav.ShowStartParkingPopup();
            });
        }

        public override void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Managed cleanup runs only when called through Dispose(); the finalizer passes false, so
        /// it only marks the instance as disposed. The base class is disposed on every call, before
        /// the flag is checked.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                // Unsubscribing uses the same sender types and message key as the constructor, and
                // both must match for the subscriptions to be removed.
                MessagingCenter.Unsubscribe<StartParkingPopupViewModel>(this, string.Format("{0}", MsgCenterMsg.MSG_START_PARKING));
                MessagingCenter.Unsubscribe<ProlongParkingPopupViewModel>(this, string.Format("{0}", MsgCenterMsg.MSG_START_PARKING));

                if (this.Items != null)
                {
                    // Clearing each ticket's commands drops their references to this page. Any
                    // exception during the loop is logged rather than thrown out of Dispose.
                    try
                    {
                        foreach (var item in this.Items)
                        {
                            item.FinishCommand = null;
                            item.ProlongCommand = null;
                        }
                    }
#pragma warning disable CA1031 // Do not catch general exception types
                    catch (Exception x)
#pragma warning restore CA1031 // Do not catch general exception types
                    {
                        App.Log.LogError(x, "Dispose");
                    }
                }
            }

            this.disposed = true;
        }

        ~ParkingPageViewModel()
        {
            this.Dispose(false);
        }
    }
}
