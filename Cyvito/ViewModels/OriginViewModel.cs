/*
 * Pairs an id with a name for binding and notifies through the base class only when a value
 * actually changes. The name is compared ordinally, so an edit that changes only letter case
 * counts as a change.
 */
using Cyvito.ViewModels.Abstract;

namespace Cyvito.ViewModels
{
    public class OriginViewModel : ViewModelBase
    {
        private int _id;
        private string _name;

        public int Id
        {
            get => _id;
            set
            {
                if (_id == value)
                    return;
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                if (string.Equals(_name, value, System.StringComparison.Ordinal))
                    return;
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }
    }
}
