/*
 * A header view with a title and a cart area whose state comes from bindable properties. Setting
 * Title copies the text into CartTitle, and IsCartVisible shows or hides three cart elements
 * together through static change callbacks. A tap in OnCartTapped notifies both CartTapped event
 * listeners and an optional bound command.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Cyvito.UserControls
{
    public partial class BuyTicketTabHeader : ContentView
    {
        public static readonly BindableProperty CartTappedCommandProperty = BindableProperty.Create(nameof(CartTappedCommand), typeof(ICommand), typeof(BuyTicketTabHeader), default(ICommand));
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(BuyTicketTabHeader), default(string), propertyChanged: TitleChangedHandler);
        public static readonly BindableProperty IsCartVisibleProperty = BindableProperty.Create(nameof(IsCartVisible), typeof(bool), typeof(BuyTicketTabHeader), false, propertyChanged: IsCartVisibleChangedHandler);

        public event EventHandler<EventArgs> CartTapped;

        public ICommand CartTappedCommand
        {
            get { return (ICommand)GetValue(CartTappedCommandProperty); }
            set
            {
                // An unchanged value returns early, so neither SetValue nor the extra
                // OnPropertyChanged runs.
                if (Equals(CartTappedCommand, value))
                    return;

                SetValue(CartTappedCommandProperty, value);
                OnPropertyChanged("CartTappedCommand");
            }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set
            {
                // Ordinal comparison, so strings that differ only in case still count as a change.
                if (string.Equals(Title, value, StringComparison.Ordinal))
                    return;

                SetValue(TitleProperty, value);
                OnPropertyChanged("Title");
            }
        }

        public bool IsCartVisible
        {
            get { return (bool)GetValue(IsCartVisibleProperty); }
            set 
            {
                if (IsCartVisible == value)
                    return;

                SetValue(IsCartVisibleProperty, value);
                OnPropertyChanged(nameof(IsCartVisible));
            }
        }

        public BuyTicketTabHeader() 
        { 
            InitializeComponent();
            // The callback is run by hand with false because a property left at its default never
            // fires propertyChanged. Without this call, the cart elements would keep their markup
            // visibility until IsCartVisible first becomes true.
            IsCartVisibleChangedHandler(this, false, false);
        }

        static void IsCartVisibleChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as BuyTicketTabHeader;

            // All three cart elements follow one flag, so they appear or disappear as a unit.
            view.CartFrame.IsVisible = ((bool)newValue);
            view.Cartlabel.IsVisible = ((bool)newValue);
            view.CartBox.IsVisible = ((bool)newValue);
        }

        static void TitleChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as BuyTicketTabHeader;
            view.CartTitle.Text = (string)newValue;
        }

        void OnCartTapped(object sender, EventArgs e)
        {
            ICommand cmd;

            // The event fires before the command, and the command runs with a null parameter only
            // when CanExecute(null) allows it.
            CartTapped?.Invoke(this, new EventArgs());

            cmd = CartTappedCommand;
            if (cmd != null && cmd.CanExecute(null))
                cmd.Execute(null);
        }
    }
}
