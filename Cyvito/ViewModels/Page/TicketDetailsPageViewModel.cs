/*
 * Loads one ticket's details from the client service and exposes them as change-notifying
 * properties for the ticket details page to bind to. The constructor stores the history entry and
 * builds the receipt command. Init must run after it, because Init uses that entry's TrnId and
 * IsDeferred to fetch the ticket and fills the display properties in one background action. Each
 * visibility flag is derived from a value assigned just before it, so the order of those
 * assignments matters. Transport and zone fields are filled only for pass-with-number tickets, and
 * end-of-trip fields only for entries that are not deferred.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Cyvito.ApiClient.Abstract;
using Cyvito.ApiModel.Client;
using Cyvito.Resources;
using Cyvito.ViewModels.Abstract;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Page
{
    /// <summary>
    /// Every property setter here follows one pattern: an equal value returns early (strings are
    /// compared ordinally), so bindings are notified only on a real change.
    /// </summary>
    public class TicketDetailsPageViewModel : PageViewModel
    {
        #region PROPERTIES

        private ICommand _receiptLinkCommand;
        /// <summary>
        /// Runs the lambda built in the constructor, which reads ReceiptLink when executed, so it
        /// follows whatever link Init stores later.
        /// </summary>
        public ICommand ReceiptLinkCommand
        {
            get { return _receiptLinkCommand; }
            set
            {
                if (Equals(_receiptLinkCommand, value))
                {
                    return;
                }
                _receiptLinkCommand = value;
                OnPropertyChanged();
            }
        }

        private HistoryViewModel _historyItem;

        /// <summary>
        /// Source of TrnId and IsDeferred for Init, which dereferences it without a null check, so
        /// it must be set before Init runs.
        /// </summary>
        public HistoryViewModel HistoryItem
        {
            get { return _historyItem; }
            set
            {
                if (Equals(_historyItem, value))
                {
                    return;
                }
                _historyItem = value;
                OnPropertyChanged();
            }
        }

        private string _backImage;

        /// <summary>
        /// Init sets this to a fixed image file name once the ticket has been fetched.
        /// </summary>
        public string BackImage {
            get => _backImage;
            set
            {
                if (string.Equals(_backImage, value, StringComparison.Ordinal))
                {
                    return;
                }
                _backImage = value;
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// Holds the price after Init has formatted it with the roaming currency format, not the
        /// raw number.
        /// </summary>
        private string _displayPrice;
        /// <summary>
        /// Displays the ticket price
        /// </summary>
        public string DisplayPrice
        {
            get => _displayPrice;
            set
            {
                if (string.Equals(_displayPrice, value, StringComparison.Ordinal))
                {
                    return;
                }
                _displayPrice = value;
                OnPropertyChanged();
            }
        }

        private string _endStop;
        /// <summary>
        /// Transport service, ticket end stop
        /// </summary>
        public string EndStop
        {
            get => _endStop;
            set
            {
                if (string.Equals(_endStop, value, StringComparison.Ordinal))
                {
                    return;
                }
                _endStop = value;
                OnPropertyChanged();
            }
        }

        private string _startTime;
        /// <summary>
        /// Start time
        /// </summary>
        public string StartTime
        {
            get => _startTime;
            set
            {
                if (string.Equals(_startTime, value, StringComparison.Ordinal))
                {
                    return;
                }
                _startTime = value;
                // StartTimeStr is computed from StartTime and has no setter of its own, so its
                // change is announced explicitly alongside StartTime.
                OnPropertyChanged("StartTimeStr");
                OnPropertyChanged("StartTime");
            }
        }

        private string _endTime;
        /// <summary>
        /// End time
        /// </summary>
        public string EndTime
        {
            get => _endTime;
            set
            {
                if (string.Equals(_endTime, value, StringComparison.Ordinal))
                {
                    return;
                }

                _endTime = value;
                // EndTimeStr is derived from EndTime, so both names are raised together.
                OnPropertyChanged("EndTimeStr");
                OnPropertyChanged("EndTime");
            }
        }

        public string StartTimeStr {
            get { return $"{StartTime:dd.MM.yyyy, HH:mm}"; }
        }

        public string EndTimeStr
        {
            get { return $"{EndTime:dd.MM.yyyy, HH:mm}"; }
        }


        /// <summary>
        /// Empty when the ticket has no expiration date; IsExpirationVisible is false in that case.
        /// </summary>
        private string _expiration;
        /// <summary>
        /// Expiration date
        /// </summary>
        public string Expiration
        {
            get => _expiration;
            set
            {
                if (string.Equals(_expiration, value, StringComparison.Ordinal))
                {
                    return;
                }

                _expiration = value;
                OnPropertyChanged();
            }
        }

        private bool _isExpirationVisible;
        public bool IsExpirationVisible
        {
            get => _isExpirationVisible;
            set
            {
                if (_isExpirationVisible == value)
                {
                    return;
                }
                _isExpirationVisible = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set to true only in Init, for zoned pass tickets whose history entry is not deferred,
        /// together with EndStop and EndTime; nothing in this class sets it back to false.
        /// </summary>
        private bool _isClosed;
        public bool IsClosed
        {
            get => _isClosed;
            set
            {
                if (_isClosed == value)
                {
                    return;
                }
                _isClosed = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True only for PassWithNumber tickets; for other ticket types it keeps its default of
        /// false.
        /// </summary>
        private bool _isTransportService;
        /// <summary>
        /// Transport service visible
        /// </summary>
        public bool IsTransportService
        {
            get => _isTransportService;
            set
            {
                if (_isTransportService == value)
                {
                    return;
                }
                _isTransportService = value;
                OnPropertyChanged();
            }
        }

        private string _mediumName;
        /// <summary>
        /// Equipment type name
        /// </summary>
        public string MediumName
        {
            get => _mediumName;
            set
            {
                if (string.Equals(_mediumName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _mediumName = value;
                OnPropertyChanged();
            }
        }

        private string _medtypeName;
        /// <summary>
        /// Service provider organization facility name
        /// </summary>
        public string MedtypeName
        {
            get => _medtypeName;
            set
            {
                if (string.Equals(_medtypeName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _medtypeName = value;
                OnPropertyChanged();
            }
        }

        private string _mobilePhone;
        /// <summary>
        /// Service provider phone number for contacting the issuer
        /// </summary>
        public string MobilePhone
        {
            get => _mobilePhone;
            set
            {
                if (string.Equals(_mobilePhone, value, StringComparison.Ordinal))
                {
                    return;
                }
                _mobilePhone = value;
                OnPropertyChanged();
            }
        }

        private string _providerName;
        /// <summary>
        /// Ticket provider organization name
        /// </summary>
        public string ProviderName
        {
            get => _providerName;
            set
            {
                if (string.Equals(_providerName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _providerName = value;
                OnPropertyChanged();
            }
        }

        private string _prvInn;
        /// <summary>
        /// Legal entity taxpayer identification number (Ticket Provider Organization)
        /// </summary>
        public string PrvInn
        {
            get => _prvInn;
            set
            {
                if (string.Equals(_prvInn, value, StringComparison.Ordinal))
                {
                    return;
                }
                _prvInn = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Init derives this from PrvInn: a null or empty number hides the field.
        /// </summary>
        private bool _isInnVisible;
        public bool IsInnVisible
        {
            get => _isInnVisible;
            set
            {
                if (_isInnVisible == value)
                {
                    return;
                }
                _isInnVisible = value;
                OnPropertyChanged();
            }
        }

        private string _prvInsurNum;
        /// <summary>
        /// Unique registration number of the organization in the Pension Fund of Russia
        /// </summary>
        public string PrvInsurNum
        {
            get => _prvInsurNum;
            set
            {
                if (string.Equals(_prvInsurNum, value, StringComparison.Ordinal))
                {
                    return;
                }
                _prvInsurNum = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Derived from PrvInsurNum in the same way, and only for pass-with-number tickets.
        /// </summary>
        private bool _isPrvInsurNumVisible;
        public bool IsPrvInsurNumVisible
        {
            get => _isPrvInsurNumVisible;
            set
            {
                if (_isPrvInsurNumVisible == value)
                {
                    return;
                }
                _isPrvInsurNumVisible = value;
                OnPropertyChanged();
            }
        }

        private string _receiptLink;
        public string ReceiptLink
        {
            get => _receiptLink;
            set
            {
                if (string.Equals(_receiptLink, value, StringComparison.Ordinal))
                {
                    return;
                }
                _receiptLink = value;
                OnPropertyChanged();
            }
        }

        private string _regionName;
        /// <summary>
        /// Region name 
        /// </summary>
        public string RegionName
        {
            get => _regionName;
            set
            {
                if (string.Equals(_regionName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _regionName = value;
                OnPropertyChanged();
            }
        }

        private string _routeName;
        /// <summary>
        /// Route name/number
        /// </summary>
        public string RouteName
        {
            get => _routeName; 
            set
            {
                if (string.Equals(_routeName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _routeName = value;
                OnPropertyChanged();
            }
        }

        private string _serviceName;
        /// <summary>
        /// Ticket name
        /// </summary>
        public string ServiceName
        {
            get => _serviceName;
            set
            {
                if (string.Equals(_serviceName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _serviceName = value;
                OnPropertyChanged();
            }
        }

        private string _startStop;
        /// <summary>
        /// Stop where the service started to be delivered
        /// </summary>
        public string StartStop
        {
            get => _startStop;
            set
            {
                if (string.Equals(_startStop, value, StringComparison.Ordinal))
                {
                    return;
                }
                _startStop = value;
                OnPropertyChanged();
            }
        }

        private string _ticketName;
        /// <summary>
        /// Transport Service
        /// </summary>
        public string TicketName
        {
            get => _ticketName;
            set
            {
                if (string.Equals(_ticketName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _ticketName = value;
                OnPropertyChanged();
            }
        }

        private string _ticketNumber;
        /// <summary>
        /// Ticket number
        /// </summary>
        public string TicketNumber
        {
            get => _ticketNumber; 
            set
            {
                if (string.Equals(_ticketNumber, value, StringComparison.Ordinal))
                {
                    return;
                }
                _ticketNumber = value;
                OnPropertyChanged();
            }
        }

        private string _ticketSeries;
        /// <summary>
        /// Ticket series
        /// </summary>
        public string TicketSeries
        {
            get => _ticketSeries;
            set
            {
                if (string.Equals(_ticketSeries, value, StringComparison.Ordinal))
                {
                    return;
                }
                _ticketSeries = value;
                OnPropertyChanged();
            }
        }

        private string _vehicleType;
        /// <summary>
        /// Acceptable mode of transportation
        /// </summary>
        public string VehicleType
        {
            get => _vehicleType;
            set
            {
                if (string.Equals(_vehicleType, value, StringComparison.Ordinal))
                {
                    return;
                }
                _vehicleType = value;
                OnPropertyChanged();
            }
        }

        private string _zoneEndStops;
        public string ZoneEndStops
        {
            get => _zoneEndStops;
            set
            {
                if (string.Equals(_zoneEndStops, value, StringComparison.Ordinal))
                {
                    return;
                }
                _zoneEndStops = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True only when a PassWithNumber ticket has IsZoned equal to 1.
        /// </summary>
        private bool _zoneIsVisible;
        public bool ZoneIsVisible
        {
            get => _zoneIsVisible;
            set
            {
                if (_zoneIsVisible == value)
                {
                    return;
                }
                _zoneIsVisible = value;
                OnPropertyChanged();
            }
        }

        private bool _zoneEndStopsIsVisible;
        /// <summary>
        /// False when the zone end stops text is null or empty, even when the zone section itself
        /// is shown.
        /// </summary>
        public bool ZoneEndStopsIsVisible
        {
            get => _zoneEndStopsIsVisible;
            set
            {
                if (_zoneEndStopsIsVisible == value)
                {
                    return;
                }
                _zoneEndStopsIsVisible = value;
                OnPropertyChanged();
            }
        }

        #endregion


        #region CTOR
        /// <summary>
        /// Only stores the history entry, sets the title and builds the command; no ticket data is
        /// loaded until Init is called.
        /// </summary>
        public TicketDetailsPageViewModel(HistoryViewModel history)
        {
            PageTitle = LocalizationString.TicketDetailsPage_Title;
            HistoryItem = history;

            // With a null or empty ReceiptLink the command does nothing.
            ReceiptLinkCommand = new Command(async () =>
            {
                // Any exception thrown while opening the link is caught and dropped, so it never
                // escapes the command's async delegate and the page state is left unchanged.
                try
                {
                    if (!string.IsNullOrEmpty(ReceiptLink))
                        await Launcher.OpenAsync(ReceiptLink);
                }
                catch { }
            });
        }
        #endregion


        #region METHODS

        /// <summary>
        /// Returns false without fetching anything when base initialisation fails, and false when
        /// the background action reports failure; it returns true only when both succeed.
        /// </summary>
        public override async Task<bool> Init()
        {
            if (!await base.Init())
            {
                return false;
            }

            if (!await ExecuteBackgroundActionAsync(async () =>
            {
                // Every property below comes from this single response; if the call throws, none
                // of the following assignments run.
                TicketInfo ticket = await App.ClientService.GetTicket(HistoryItem.TrnId, HistoryItem.IsDeferred);

                BackImage = "back1.jpg";

                // Builds a composite format around the roaming currency format. For a format such
                // as N2 the pattern becomes {0:N2}, so a price of 12.5 is shown as 12.50, with the
                // decimal separator taken from the current culture.
                DisplayPrice = string.Format("{0:" + App.Auth.RoamingData.CurrencyFormat + "}",ticket.Price);

                MediumName = ticket.MediumName;
                MedtypeName = ticket.MedtypeName;
                // A null phone number is replaced with an empty string before it reaches the
                // helper.
                MobilePhone = Helpers.PhoneHelper.PhoneNumberForTicketDetails(ticket.MobilePhone ?? "");

                ProviderName = ticket.ProviderName;

                RegionName = ticket.RegionName;
                ServiceName = ticket.ServiceName;
                TicketNumber = ticket.TicketNumber;
                TicketSeries = ticket.TicketSeries;

                PrvInn = ticket.PrvInn;
                // Reads the property assigned just above, so this line must stay after the PrvInn
                // assignment.
                IsInnVisible = !string.IsNullOrEmpty(PrvInn);

                RouteName = ticket.RouteName;

                ReceiptLink = ticket.ReceiptLink;

                // A default DateTime (MinValue) means there is no start time and gives an empty
                // string. Otherwise the value goes to UTC, where Unspecified kind is treated as
                // local time, then moves by StartTimeTz minutes and is formatted with the short g
                // pattern. For example, 07:30 UTC with StartTimeTz 180 is shown as 10:30.
                StartTime = ticket.StartTime > DateTime.MinValue ?
                    $"{ticket.StartTime.ToUniversalTime().AddMinutes(ticket.StartTimeTz):g}" 
                    : "";

                // Assigned before Expiration because the next line reads it.
                IsExpirationVisible = ticket.ExpirationDate > DateTime.MinValue;
                // Unlike the start and end times, the expiration date is formatted as received,
                // with no UTC conversion or zone offset.
                Expiration = IsExpirationVisible ? $"{ticket.ExpirationDate:g}" : "";

                // For every other ticket type the transport, zone and end-of-trip properties are
                // left untouched, which means null or false on a newly built view model.
                if (ticket.TicketType == (int)TicketType.PassWithNumber)
                {
                    StartStop = ticket.StartStop;
                    TicketName = ticket.TicketName;
                    VehicleType = ticket.VehicleType;

                    IsTransportService = true;
                    PrvInsurNum = ticket.PrvInsurNum;
                    IsPrvInsurNumVisible = !string.IsNullOrEmpty(PrvInsurNum);

                    // IsZoned is an integer flag, and only the value 1 turns on the zone section.
                    if (ticket.IsZoned == 1)
                    {
                        ZoneIsVisible = true;
                        ZoneEndStops = ticket.ZoneEndStops;

                        // Reads ZoneEndStops just assigned, so the order of these two lines
                        // matters.
                        ZoneEndStopsIsVisible = !string.IsNullOrEmpty(ZoneEndStops);

                        // Deferred entries get no end stop and no end time, and IsClosed stays
                        // false.
                        if (!HistoryItem.IsDeferred)
                        {
                            EndStop = ticket.EndStop;
                            // Uses the same MinValue check, UTC conversion and minute offset as
                            // StartTime, with EndTimeTz as the offset.
                            EndTime = ticket.EndTime > DateTime.MinValue ?
                                $"{ticket.EndTime.ToUniversalTime().AddMinutes(ticket.EndTimeTz):g}"
                                : "";
                            IsClosed = true;
                        }
                    }
                }

            }, null, true))
            {
                return false;
            }
            return true;
        }
        #endregion

    }
}
