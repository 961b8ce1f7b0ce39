/*
 * Bindable balance row. Each setter ignores a value equal to the current one, so bindings get no
 * redundant PropertyChanged, and Amount also announces AmountStr because that text is derived from
 * it.
 */
namespace Cyvito.ViewModels
{
    public class BalanceViewModel : Abstract.ViewModelBase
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
        private decimal _amount = 0;
        public decimal Amount
        {
            get => _amount;
            set
            {
                if (decimal.Equals(_amount, value)) return;
                _amount = value;
                OnPropertyChanged(nameof(AmountStr));
                OnPropertyChanged();
            }
        }
        private decimal _amountMoney = 0;
        public decimal MoneyAmount
        {
            get => _amountMoney;
            set
            {
                if (decimal.Equals(_amountMoney, value)) return;
                _amountMoney = value;
                OnPropertyChanged(nameof(MoneyAmount));
            }
        }
        /// <summary>
        /// Formats with two fixed decimals in the current culture, so an Amount of 12.5 reads
        /// "12.50", or "12,50" where the comma is the separator. MoneyAmount has no such text.
        /// </summary>
        public string AmountStr => string.Format("{0:0.00}", Amount);
    }
}
