/*
 * Backs a detail page that shows one ticket, its animated image, a barcode that changes over time
 * and a command to use the ticket with a medium. Init loads the user's mediums and then picks the
 * ticket's image from stored responses, falling back to a bundled gif. Each time the page appears,
 * a barcode string is generated, refreshed once if it is null, and then regenerated every four
 * seconds while the page stays on screen. UseCommand runs UseHandler, which relies on the mediums
 * list filled by Init. It asks the user to confirm and to pick a medium, then sends the request
 * and pops the page.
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
using Xamarin.Forms;
using ZXing;
using Command = Xamarin.Forms.Command;

namespace Cyvito.ViewModels.Page
{
    [Offline]
    public class NORRAROTicketDetailPageViewModel : ViewModels.Abstract.PageViewModel
    {
        private readonly object timerLock = new object();
        /// <summary>
        /// Starts as QR_CODE. The constructor changes it only when the setting is QR_CODE or AZTEC,
        /// so any other setting keeps QR_CODE.
        /// </summary>
        private ZXing.BarcodeFormat barcodeFormat = ZXing.BarcodeFormat.QR_CODE;
        /// <summary>
        /// Checked and set under timerLock so that OnPageAppearing starts at most one refresh
        /// timer. It is cleared when the timer ends or when no barcode could be obtained.
        /// </summary>
        private bool timerIsActive;
        /// <summary>
        /// Filled in Init and read by IsSmarttoken and UseHandler.
        /// </summary>
        private IEnumerable<Medium> mediums;
        private string barcodeValue;
        public string BarcodeValue
        {
            get => barcodeValue;
            set =>SetProperty(ref barcodeValue, value);
        }
       

        public ZXing.BarcodeFormat BarcodeFormat
        {
            get => barcodeFormat;
            set { if (barcodeFormat == value) return; barcodeFormat = value; OnPropertyChanged();}
        }

        private ICommand ticketTapped;
        public ICommand TicketTapped
        {
            get => ticketTapped;
            set => SetProperty(ref ticketTapped, value);
        }
        public ICommand UseCommand { get; }
        
        private TicketViewModel _ticket;

        public TicketViewModel Ticket
        {
            get => _ticket;
            set
            {
                // The early return means Tickets and IsActivated are announced only when the
                // ticket actually changes.
                if (Equals(_ticket, value))
                {
                    return;
                }

                SetProperty(ref _ticket, value);
                OnPropertyChanged(nameof(Tickets));
                OnPropertyChanged(nameof(IsActivated));
            }
        }
        /// <summary>
        /// Builds a new one-element list on each read, or returns null when there is no ticket.
        /// </summary>
        public List<TicketViewModel> Tickets => Ticket == null ? null : new List<TicketViewModel>() { Ticket };
        
        public bool IsActivated => Ticket?.IsActivated ?? false;

        /// <summary>
        /// True when the ticket's MediumId equals the barcode service's current barcode id. Any
        /// exception is turned into false.
        /// </summary>
        public bool IsSmarttoken()
        {
            try
            {
                var currentBarcodeId = App.BarcodeService.GetCurrentBarCodeId(mediums);
                return Ticket?.MediumId == currentBarcodeId;
            }
            catch
            {
                return false;
            }
        }

        private bool disposed = false;
        public NORRAROTicketDetailPageViewModel()
        {

            // Page Properties
            PageTitle = LocalizationString.TicketDetailPage_Title;
            
            switch (App.Settings.BarcodeFormat)
            {
                case ZXing.BarcodeFormat.QR_CODE:
                {
                    BarcodeFormat = ZXing.BarcodeFormat.QR_CODE;
                    break;
                }
                case ZXing.BarcodeFormat.AZTEC:
                {
                    BarcodeFormat = ZXing.BarcodeFormat.AZTEC;
                    break;
                }
            }

        // Always acts on the Ticket that is current when the command runs.
        UseCommand = new Command(async () =>
        {
            
            await UseHandler(Ticket);
        });

        }
        public override async Task<bool> Init()
        {
            // Check
            if (!await base.Init())
            {
                return false;
            }
            // Load Base data from API
            bool ok = await ExecuteBackgroundActionAsync(async () => {
                // If the background action fails, ok is false and Init returns false.
                mediums = await App.ClientService.GetMediums(); // Ensure we have our own MediumId
                // Reads Ticket without a null check, so Ticket must be set before Init runs.
                GetTicketGif();
            });
            if (!ok)
            {
                return false;
            }
            return true;
        }

        private void GetTicketGif()
        {
            var lstGetResponses = App.Settings.ApDataGetResponse;
            try
            {
                if (lstGetResponses != null && lstGetResponses.Count > 0)
                {
                    // Takes the first stored response whose EdId matches the ticket's
                    // AnimatedEdId. Its bytes are wrapped in a new MemoryStream each time the
                    // image source opens the stream.
                    var imgData = lstGetResponses
                        .Where(x => x.EdId == Ticket.AnimatedEdId)
                        .FirstOrDefault();
                    if (imgData != null)
                    {
                        Ticket.GifImageSource = ImageSource.FromStream(() => new MemoryStream(imgData.EdData));
                    }
                    
                }

            }
            catch (Exception ex)
            {
                App.Log.LogError(ex, "GetTicketGif");
            }

            // Applies the bundled gif when the list is null or empty, when nothing matches, or
            // when an exception was logged. An image that is already set is kept.
            if(Ticket.GifImageSource == null)
            {
                Ticket.GifImageSource = "rider.gif";
            }
        }
        public override async Task OnPageAppearing()
        {
            await base.OnPageAppearing();
            // A disposed view model never starts a new timer.
            if (disposed)
            {
                return;
            }

            // The flag is tested and set inside one lock, so two overlapping appear calls cannot
            // both go past this point.
            lock (timerLock)
            {
                if (timerIsActive)
                {
                    return;
                }

                timerIsActive = true;
            }

            // The first attempt runs directly. The background action below refreshes and retries
            // only when this attempt returned null.
            BarcodeValue = App.BarcodeService.GenerateBarcodeString();

            await ExecuteBackgroundActionAsync(async () =>
            {
                if (BarcodeValue == null)
                {
                    await App.BarcodeService.RefreshBarcodeAsync();
                    BarcodeValue = App.BarcodeService.GenerateBarcodeString();
                }
            }, null, true);

            // When there is still no barcode, the flag is released so that the next appearance
            // tries again.
            if (BarcodeValue == null)
            {
                timerIsActive = false;
                return;
            }

            // Runs every four seconds. Returning IsOnScreen stops the timer once the page leaves
            // the screen, and the flag reset then lets a later OnPageAppearing start a fresh
            // timer. The bound property is updated on the main thread.
            Device.StartTimer(TimeSpan.FromSeconds(4), () =>
            {

                if (!IsOnScreen)
                {
                    timerIsActive = false;
                }
                else
                {
                    Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                    {
                        BarcodeValue = App.BarcodeService.GenerateBarcodeString();
                    });
                }

                return IsOnScreen;
            });
        }
        private async Task UseHandler(TicketViewModel ticket)
        {
            await ExecuteBackgroundActionAsync(async () =>
            {
                List<Medium> ids;
                // A ticket already tied to a medium offers only that medium. Otherwise every
                // medium whose TypeId is not 10 is offered, with the current barcode medium put at
                // the top.
                if (ticket.MediumId > 0)
                {
                    ids = this.mediums.Where(x => x.Id == ticket.MediumId).ToList();
                }
                else
                {
                    ids = this.mediums.Where(x => x.TypeId != 10).ToList();
                    var barCodeId = App.BarcodeService.GetCurrentBarCodeId(this.mediums);
                    if (barCodeId > 0)
                    {
                        ids.Insert(0, this.mediums.Where(x => x.Id == barCodeId).FirstOrDefault());
                    }
                }
                if (ids.Count > 0)
                {
                    var prompt =
                        await App.MessageBox.DisplayAlertAsync("",
                            LocalizationString.TicketsPage_UseConfirmation,
                            LocalizationString.Common_Yes,
                            LocalizationString.Common_No);
                    if (prompt)
                    {
                        var id = 0;
                        // A single candidate is used directly, without showing a choice.
                        if (ids.Count == 1)
                        {
                            id = ids[0].Id;
                        }
                        else
                        {
                            // Each label is UserName, else DisplayNumber, else Name, followed by
                            // the id. For example, a medium with only Name "Card" and Id 42
                            // becomes "Card (#42)".
                            var entries = ids
                                .Select(x =>
                                    string.Format("{0} (#{1})", !string.IsNullOrEmpty(x.UserName) ?
                                        x.UserName :
                                        !string.IsNullOrEmpty(x.DisplayNumber) ?
                                            x.DisplayNumber :
                                            x.Name
                                        , x.Id)).ToList();

                            var result = await App.MessageBox.DisplayActionSheetAsync(
                                LocalizationString.Choose_Id,
                                LocalizationString.Common_Cancel,
                                null,
                                entries.ToArray());
                            // Maps the chosen label back to an id by building the same label
                            // again, so both formats must stay identical. Cancel, or a label with
                            // no match, gives 0 through FirstOrDefault.
                            id = ids
                                .Where(x => string.Format(
                                    "{0} (#{1})", !string.IsNullOrEmpty(x.UserName) ? x.UserName :
                                                  !string.IsNullOrEmpty(x.DisplayNumber) ? x.DisplayNumber :
                                                  x.Name, x.Id) == result)
                                .Select(x => x.Id)
                                .FirstOrDefault();
                        }

                        // An id of 0 ends the action without contacting the server.
                        if (id > 0)
                        {

                            // Requires full internet access before the server call. Otherwise an
                            // error is shown and the page stays open.
                            if(Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
                            {
                                await App.MessageBox.ShowErrorMessage(LocalizationString.CommonHeader_ConnectionErrorString, LocalizationString.CommonHeader_ConnectionErrorStringDetails);
                                return;
                            }

                            // The two calls take their arguments in opposite orders:
                            // ActivateTicket gets the medium id first, and SetTicketId gets the
                            // ticket id first.
                            if (App.ClientManTicketAct)
                            {
                                await App.ClientService.ActivateTicket(id, ticket.TicketId);
                            }
                            else
                            {
                                await App.ClientService.SetTicketId(ticket.TicketId, id);
                            }

                            // Tells subscribers to reload their tickets before this page is
                            // popped.
                            MessagingCenter.Send(this, $"{ MsgCenterMsg.MSG_REFRESH_TICKETS }");
                            await App.Nav.PopAsync();
                        }
                    }
                }
                else
                {
                    await App.MessageBox.DisplayAlertAsync(null,
                        LocalizationString.TicketsPage_UseNoIDs,
                        LocalizationString.Common_Ok);
                }
            });
        }
        // Use `using`, or:
        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);           
        }

        /// <summary>
        /// The base class is disposed first. The disposed flag makes later calls no-ops for this
        /// class's own cleanup. The finalizer path, with disposing false, leaves Ticket alone.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (!disposed)
            {
                if (disposing)
                {
                    if (Ticket != null)
                        Ticket.GifImageSource = null;
                }
                disposed = true;
            }
        }

        // Use C# destructor syntax for finalization code.
        ~NORRAROTicketDetailPageViewModel()
        {
            // Simply call Dispose(false).
            Dispose(false);
        }
    }
}
