/*
 * Describes one menu entry: title, order, action, view model type, page type and title background
 * color. It raises PropertyChanged itself through a protected helper instead of using the shared
 * view model base class. Each setter compares against the stored value and notifies only on a
 * change.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace Cyvito.ViewModels
{
    public class MenuItemViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        private string _title;
        private int _order;
        private Action _action;
        private Type _viewModel;
        private Type _page;
        private Color _backgroundColor;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title { get { return _title; } set { if (_title != value) { _title = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Title))); } } }
        public int Order { get { return _order; } set { if (_order != value) { _order = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Order))); } } }
        /// <summary>
        /// Delegate inequality compares targets and methods, so assigning a new delegate that wraps
        /// the same method on the same target raises nothing.
        /// </summary>
        public Action Action { get { return _action; } set { if (_action != value) { _action = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Action))); } } }
        /// <summary>
        /// Type comparisons are identity comparisons of the runtime type objects.
        /// </summary>
        public Type ViewModel { get { return _viewModel; } set { if (_viewModel != value) { _viewModel = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(ViewModel))); } } }
        public Type Page { get { return _page; } set { if (_page != value) { _page = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Page))); } } }
        public Color BackgroundColorTitle
        {
            get => _backgroundColor;
            set
            {
                if (_backgroundColor == value)
                    return;
                _backgroundColor = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(BackgroundColorTitle)));
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(BackgroundColorTitle)));
            }
        }

        /// <summary>
        /// Raises the event with whatever arguments it is given; with no subscribers nothing
        /// happens.
        /// </summary>
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
