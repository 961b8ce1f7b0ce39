/*
 * View model for a history page that loads account operations for a chosen date and time range and
 * operation type, and opens ticket details for some of them. The constructor sets the defaults
 * (today from 00:00 to 23:59, first type) and wires the Filter, Reload and item-select commands.
 * Every change to one of the four date and time properties runs ValidateAndFixTime, which keeps a
 * same-day range from being empty or reversed. ApplyFilter joins the dates and times into two
 * DateTime bounds, fetches operations through App.ClientService using SelectedTypeIndex, sorts and
 * maps them, and replaces History with the result.
 */
using Cyvito.ApiModel.Client;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Page
{
    public class HistoryPageViewModel : Abstract.PageViewModel
    {
        public HistoryPageViewModel()
            : base()
        {
            PageTitle = Resources.LocalizationString.HistoryPage_Title;

            // Only the Date part of StartDate and EndDate is read later, so the current clock time
            // stored here has no effect on the range.
            StartDate = DateTime.Now;
            StartTime = new TimeSpan(0, 0, 0);
            EndDate = DateTime.Now;
            // Seconds are zero, so the default upper bound built in ApplyFilter is 23:59:00 of
            // EndDate.
            EndTime = new TimeSpan(23, 59, 0);
            HistoryItemSelect = new Command<HistoryViewModel>(async h => await SelectHistoryItem(h));
            Filter = new Command(async () =>
            {
                await ApplyFilter();
            });
            Reload = new Command(async () =>
            {
                await Init();
            });

            Types = new List<string>()
            {
                Resources.LocalizationString.HistoryPage_OperationTypeAll,
                Resources.LocalizationString.HistoryPage_OperationTypeWriteOff,
                Resources.LocalizationString.HistoryPage_OperationTypeTopup
            };

            // Sets the first entry as the displayed choice; SelectedTypeIndex keeps its own
            // default of 0 and is the value sent to the server.
            SelectedType = Types[0];
        }

        DateTime _endDate;

        public DateTime EndDate
        {
            get => _endDate;
            set
            {
                if (_endDate != value)
                {
                    SetProperty(ref _endDate, value);
                    // ValidateAndFixTime may assign StartTime and EndTime, which re-enter their
                    // setters and validate again; after a reset 00:00 is below 23:59, so the
                    // nested checks stop.
                    ValidateAndFixTime();
                }
            }
        }

        TimeSpan _endTime;

        public TimeSpan EndTime
        {
            get => _endTime;
            set
            {
                if (_endTime != value)
                {
                    SetProperty(ref _endTime, value);
                    ValidateAndFixTime();
                }
            }
        }

        ICommand _historyItemSelect;

        public ICommand Filter { get; }

        private ObservableCollection<HistoryViewModel> history = new ObservableCollection<HistoryViewModel>();

        public ObservableCollection<HistoryViewModel> History
        {
            get => history;
            set
            {
                // Equals here compares collection references, so assigning the same instance
                // raises no change notification.
                if (Equals(History, value))
                {
                    return;
                }

                history = value;
                OnPropertyChanged(nameof(History));
            }
        }

        public ICommand HistoryItemSelect
        {
            get => _historyItemSelect;
            set
            {
                if (Equals(_historyItemSelect, value))
                {
                    return;
                }

                _historyItemSelect = value;
                OnPropertyChanged(nameof(HistoryItemSelect));
            }
        }

        ICommand _reload;

        public ICommand Reload
        {
            get => _reload;
            set
            {
                if (Equals(_reload, value))
                {
                    return;
                }

                _reload = value;
                OnPropertyChanged(nameof(Reload));
            }
        }

        string _selectedType;

        public string SelectedType
        {
            get => _selectedType;
            set
            {
                if (string.Equals(_selectedType, value, StringComparison.Ordinal))
                {
                    return;
                }

                _selectedType = value;
                OnPropertyChanged(nameof(SelectedType));
            }
        }

        int _selectedTypeIndex;

        public int SelectedTypeIndex
        {
            get => _selectedTypeIndex;
            set
            {
                if (_selectedTypeIndex == value)
                {
                    return;
                }

                _selectedTypeIndex = value;
                OnPropertyChanged(nameof(SelectedTypeIndex));
            }
        }

        DateTime _startDate;

        public DateTime StartDate
        {
            get => _startDate;
            set
            {
                if (_startDate != value)
                {
                    SetProperty(ref _startDate, value);
                    ValidateAndFixTime();
                }
            }
        }

        TimeSpan _startTime;

        public TimeSpan StartTime
        {
            get => _startTime;
            set
            {
                if (_startTime != value)
                {
                    SetProperty(ref _startTime, value);
                    ValidateAndFixTime();
                }
            }
        }

        List<string> _types;

        public List<string> Types
        {
            get => _types;
            set
            {
                if (Equals(Types, value))
                {
                    return;
                }

                _types = value;
                OnPropertyChanged(nameof(Types));
            }
        }

        public override async Task<bool> Init()
        {
            // If base initialisation fails, no history is requested.
            if (!await base.Init())
            {
                return false;
            }

            if (!await ApplyFilter())
            {
                return false;
            }

            return true;
        }

        private async Task SelectHistoryItem(HistoryViewModel h)
        {
            // Only operations that are not top-ups and have a ticket open the details page; all
            // other taps do nothing.
            if (!h.IsTopup && h.HasTicket)
            {
                await App.Nav.GoToTicketDetailsPage(h);
            }
        }

        private void ValidateAndFixTime()
        {
            // Only a range within one day is checked: with start 18:00 and end 09:00 on the same
            // date, both times reset to 00:00 and 23:59. A StartDate later than EndDate is left as
            // it is.
            if (StartDate.Date == EndDate.Date && StartTime >= EndTime)
            {
                StartTime = new TimeSpan(0, 0, 0);
                EndTime = new TimeSpan(23, 59, 0);
            }
        }

        public async Task<bool> ApplyFilter()
        {
            // Keeps the current type text so it can be written back after the reload finishes.
            var type = SelectedType;
            // Empties the list shown now, so the page stays blank while the request runs; the list
            // is later swapped for a new collection rather than refilled.
            History.Clear();

            // Days in the TimeSpan are ignored; only its hours, minutes and seconds are applied to
            // the chosen date.
            var dateFrom = new DateTime(StartDate.Year, StartDate.Month, StartDate.Day, StartTime.Hours, StartTime.Minutes, StartTime.Seconds);
            var dateTo = new DateTime(EndDate.Year, EndDate.Month, EndDate.Day, EndTime.Hours, EndTime.Minutes, EndTime.Seconds);

            if (!await ExecuteBackgroundActionAsync(async () =>
            {
                // Results are ordered newest first; integer flags become true only when exactly 1,
                // and a missing BskId becomes 0. The amount text uses a format string built from
                // the roaming currency format, e.g. a format of N2 gives "{0:N2}".
                var historyTmp = (await App.ClientService.GetHistory(dateFrom, dateTo, SelectedTypeIndex))
                    .OrderByDescending(item => item.Op_time)
                    .Select(item => new HistoryViewModel()
                    {
                        Amount = item.Amount,
                        Date = item.Op_time,
                        OperationLocalTime = item.OperationLocalTime,
                        OperationOffsetMinutes = item.OperationOffsetMinutes,
                        Description = item.Desc,
                        DescriptionWithAmount = string.Format("{0:" + App.Auth.RoamingData.CurrencyFormat + "}", item.Amount) ?? "",
                        FeedbackStatus = item.FeedbackStatus,
                        TrnId = item.TrnId,
                        ReceiptLink = item.ReceiptLink,
                        OperationType = (OperationType)item.Op_type,
                        HasTicket = item.HasTicket == 1,
                        IsDeferred = item.IsDeferred == 1,
                        BskId = item.BskId ?? 0,
                        ReceiptAvl = item.ReceiptAvl == 1
                    }).ToList();

                // Blank items go at both ends only when there are results, so n operations give n
                // + 2 entries and an empty result stays empty.
                if (historyTmp.Count > 0)
                {
                    historyTmp.Insert(0, new HistoryViewModel());
                    historyTmp.Add(new HistoryViewModel());
                }

                // A new instance always differs from the old reference, so the setter notifies the
                // view.
                History = new ObservableCollection<HistoryViewModel>(historyTmp);
            }, null, true))
            {
                // A failed background action returns false at once, skipping the delay and the
                // restore of SelectedType.
                return false;
            }

            // Waits half a second before writing the saved type back; the setter ignores it if the
            // value did not change.
            await Task.Delay(500);
            SelectedType = type;
            return true;
        }
    }
}
