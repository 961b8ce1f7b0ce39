/*
 * Holds one parking ticket for display and binding. FromTicket copies a ListParkingResponse into
 * change-notifying properties, and several read-only properties derive text, color, button
 * visibility and a countdown from them. Each setter ignores an unchanged value. Otherwise it first
 * announces the derived properties that read it and then itself, so bound views refresh both.
 * Status and IsFinished together decide the color, the buttons and whether a timer is shown, while
 * SecLeft feeds the hour, minute and second parts. The commands are created in the parameterless
 * constructor, which the ticket constructor chains to before loading data.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Cyvito.ApiModel.Client.Parking;
using Cyvito.Services;
using Cyvito.ViewModels.Abstract;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Command = Xamarin.Forms.Command;

namespace Cyvito.ViewModels
{
    public class ParkingTicketViewModel : ViewModelBase
    {
        /// <summary>
        /// Статус Оплачено
        /// </summary>
        public static Color TicketColorActive = Color.Green;

        /// <summary>
        /// Статус Консигнация
        /// </summary>
        public static Color TicketColorConsession = Color.Blue;
        
        /// <summary>
        /// Статус Окончен
        /// </summary>
        public static Color TicketColorFinished = Color.Red;
        
        #region ==================== Свойства =========================================

        private int _prkId;
        public int PrkId
        {
            get => _prkId;
            set
            {
                if (_prkId == value) return;
                _prkId = value;
                OnPropertyChanged(nameof(PrkId));
            }
        }

        private DateTime _startDate;
        public DateTime StartDate
        {
            get => _startDate;
            set
            {
                if (Equals(_startDate, value)) return;
                _startDate = value;
                OnPropertyChanged(nameof(StartDateStr));
                OnPropertyChanged(nameof(StartDate));
            }
        }

        /// <summary>
        /// The standard "g" format is the current culture's short date plus short time, so this
        /// text differs between device cultures. EndDateStr works the same way.
        /// </summary>
        public string StartDateStr => string.Format("{0:g}", StartDate);
        
        private DateTime _endDate;
        public DateTime EndDate
        {
            get => _endDate;
            set
            {
                if (Equals(_endDate, value)) return;
                _endDate = value;
                OnPropertyChanged(nameof(EndDateStr));
                OnPropertyChanged(nameof(EndDate));
            }
        }

        public string EndDateStr => string.Format("{0:g}", EndDate);

        private int _status;
        public int Status
        {
            get => _status;
            set
            {
                if (_status == value) return;
                 _status = value;
                // These names are string literals. Renaming TicketColor, IsFinishVisible,
                // IsProlongVisible or TimerStr means updating these strings as well, or bound
                // views stop refreshing.
                OnPropertyChanged("TicketColor");
                OnPropertyChanged("IsFinishVisible");
                OnPropertyChanged("IsProlongVisible");
                OnPropertyChanged("TimerStr");
                OnPropertyChanged(nameof(Status));
            }
        }

        private int _vehId;
        public int VehId
        {
            get => _vehId;
            set
            {
                if (_vehId == value) return;
                _vehId = value;
                OnPropertyChanged(nameof(VehId));
            }
        }

        private string _vehTypeName;
        public string VehTypeName
        {
            get => _vehTypeName;
            set
            {
                if (string.Equals(_vehTypeName, value, StringComparison.Ordinal)) return;
                _vehTypeName = value;
                OnPropertyChanged(nameof(RegNumAndType));
                OnPropertyChanged(nameof(VehTypeName));
            }
        }

        private string _regNum;
        public string RegNum
        {
            get => _regNum;
            set
            {
                if (string.Equals(_regNum, value, StringComparison.Ordinal)) return;
                _regNum = value;
                OnPropertyChanged(nameof(RegNumAndType));
                OnPropertyChanged(nameof(RegNum));
            }
        }

        /// <summary>
        /// With RegNum "A123" and VehTypeName "Car" this gives "A123 (Car)". A null part
        /// concatenates as empty, so a null RegNum gives " (Car)".
        /// </summary>
        public string RegNumAndType => RegNum + " (" + VehTypeName + ")";

        private int _parId;
        public int ParId
        {
            get => _parId;
            set
            {
                if (_parId == value) return;
                _parId = value;
                OnPropertyChanged(nameof(ParId));
            }
        }

        private string _parkCode;
        public string ParkCode
        {
            get => _parkCode;
            set
            {
                if (string.Equals(_parkCode, value, StringComparison.Ordinal)) return;
                _parkCode = value;
                OnPropertyChanged(nameof(ParkCode));
            }
        }

        private int _przId;
        public int PrzId
        {
            get => _przId;
            set
            {
                if (_przId == value) return;
                _przId = value;
                OnPropertyChanged(nameof(PrzId));
            }
        }

        private string _przName;
        public string PrzName
        {
            get => _przName;
            set
            {
                if (string.Equals(_przName, value, StringComparison.Ordinal)) return;
                _przName = value;
                OnPropertyChanged(nameof(PrzName));
            }
        }

        private int _isFinished;
        public int IsFinished
        {
            get => _isFinished;
            set
            {
                if (_isFinished == value) return;
                _isFinished = value;
                OnPropertyChanged("TicketColor");
                OnPropertyChanged("IsFinishVisible");
                OnPropertyChanged("IsProlongVisible");
                OnPropertyChanged("TimerStr");
                OnPropertyChanged(nameof(IsFinished));
            }
        }

        private int _secLeft;
        public int SecLeft
        {
            get => _secLeft;
            set
            {
                if (_secLeft == value) return;
                _secLeft = value;
                OnPropertyChanged(nameof(TimerH));
                OnPropertyChanged(nameof(TimerM));
                OnPropertyChanged(nameof(TimerS));
                OnPropertyChanged("TimerStr");
                OnPropertyChanged(nameof(SecLeft));
            }
        }



        /// <summary>
        /// Green only for a paid ticket that is not finished, and blue for a consession ticket that
        /// is not finished. Everything else is red, including any other status and any finished
        /// ticket.
        /// </summary>
        public Color TicketColor => Status == (int)TicketStatus.OnMoneyPaid && IsFinished == 0 ? TicketColorActive
            : Status == (int)TicketStatus.Consession && IsFinished == 0 ? TicketColorConsession
            : TicketColorFinished;

        ICommand _finishCommand;
        public ICommand FinishCommand
        {
            get => _finishCommand;
            set
            {
                if (Equals(_finishCommand, value)) return;
                _finishCommand = value;
                OnPropertyChanged(nameof(FinishCommand));
            }
        }

        ICommand _prolongCommand;
        public ICommand ProlongCommand
        {
            get => _prolongCommand;
            set
            {
                if (Equals(_prolongCommand, value)) return;
                _prolongCommand = value;
                OnPropertyChanged(nameof(ProlongCommand));
            }
        }
        #endregion

        /// <summary>
        /// Creates both commands. The ticket constructor chains here, so the commands exist before
        /// any data is loaded.
        /// </summary>
        public ParkingTicketViewModel()
        {
            FinishCommand = new Command(FinishHandler);
            ProlongCommand = new Command(ProlongHandler);

        }

        public ParkingTicketViewModel(ListParkingResponse ticket) : this()
        {
            FromTicket(ticket);
        }

        /// <summary>
        /// Copies every field of the response in turn. Each setter skips equal values, so calling
        /// this again on the same instance with a refreshed response notifies only what changed.
        /// Status, IsFinished and SecLeft each raise TimerStr, so one load can re-read the timer
        /// text up to three times.
        /// </summary>
        public void FromTicket(ListParkingResponse ticket)
        {
            PrkId = ticket.PrkId;
            StartDate = ticket.StartDate;
            EndDate = ticket.EndDate;
            Status = ticket.Status;
            VehId = ticket.VehId;
            VehTypeName = ticket.VehTypeName;
            RegNum = ticket.RegNum;
            ParId = ticket.ParId;
            ParkCode = ticket.ParkCode;
            PrzId = ticket.PrzId;
            PrzName = ticket.PrzName;
            IsFinished = ticket.IsFinished;
            SecLeft = ticket.SecLeft;
        }


        /// <summary>
        /// Both buttons share one rule: they are shown only while the ticket is paid and not
        /// finished. A consession ticket therefore shows neither button.
        /// </summary>
        public bool IsFinishVisible => Status == (int)TicketStatus.OnMoneyPaid && IsFinished == 0;
        public bool IsProlongVisible => Status == (int)TicketStatus.OnMoneyPaid && IsFinished == 0;


        /// <summary>
        /// Splits SecLeft into parts. For 3725 seconds, TimerH is 1, TimerM is (3725 - 3600) / 60 =
        /// 2, and TimerS is 3725 - 120 - 3600 = 5.
        /// </summary>
        public int TimerH => SecLeft / 3600;
        public int TimerM => (SecLeft - TimerH * 3600) / 60;
        public int TimerS => SecLeft - TimerM * 60 - TimerH * 3600;
        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the text is empty when the status is neither paid
        /// nor consession, when the ticket is finished, or when no seconds are left. Otherwise 3725
        /// seconds gives "01:02:05", and 100 hours or more print with three or more digits.
        /// </summary>
        public string TimerStr => Status != (int)TicketStatus.OnMoneyPaid && Status != (int)TicketStatus.Consession || IsFinished != 0 || SecLeft <= 0 ? ""
            : $"{TimerH:00}:{TimerM:00}:{TimerS:00}";

        void FinishHandler()
        {
        }

        void ProlongHandler()
        {
        }
    }
}
