/*
 * Bindable fare row whose setters skip equal values before raising PropertyChanged. Price also
 * raises PriceStr, the only derived property, so bound labels refresh the price text whenever the
 * price changes.
 */
namespace Cyvito.ViewModels
{
    public class FareViewModel : Abstract.ViewModelBase
    {
        private int _id = 0;
        public int Id
        {
            get => _id;
            set
            {
                if (_id == value) return;
                _id = value;
                OnPropertyChanged();
            }
        }
        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                if (string.Equals(_name, value)) return;
                _name = value;
                OnPropertyChanged();
            }
        }
        private decimal _price = 0;
        public decimal Price
        {
            get => _price;
            
            set
            {
                // decimal.Equals compares values and ignores scale, so 5.0 and 5.00 count as equal
                // and no notification fires.
                if (decimal.Equals(_price, value)) return;

                _price = value;
                OnPropertyChanged(nameof(PriceStr));
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// The format comes from App.Auth.RoamingData on every get, so RoamingData must be set
        /// whenever a view reads this. With CurrencyFormat "0.00" and Price 5, the text is "5.00".
        /// A change to CurrencyFormat alone raises no PriceStr notification, so shown text stays as
        /// it was until Price changes.
        /// </summary>
        public string PriceStr => string.Format("{0:" + App.Auth.RoamingData.CurrencyFormat + "}", Price);
        
        private int _passLimit = 0;
        public int PassLimit
        {
            get => _passLimit;
            set
            {
                if (_passLimit == value) return;
                _passLimit = value;
                OnPropertyChanged();
            }
        }
        private int _listEdId = 0;
        public int ListEdId
        {
            get => _listEdId;
            set
            {
                if (_listEdId == value) return;
                _listEdId = value;
                OnPropertyChanged();
            }
        }
        private int _logoEdId = 0;
        public int LogoEdId
        {
            get => _logoEdId;
            set
            {
                if (_logoEdId == value) return;
                _logoEdId = value;
                OnPropertyChanged();
            }
        }
        private string _calendarType;
        public string CalendarType
        {
            get => _calendarType;
            set
            {
                if (string.Equals(_calendarType, value)) return;
                _calendarType = value;
                OnPropertyChanged();
            }
        }
    }
}
