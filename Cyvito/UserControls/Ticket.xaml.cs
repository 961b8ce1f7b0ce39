/*
 * A Xamarin.Forms ticket card that exposes its texts, unit price, ticket count, state flags and
 * four tap commands as bindable properties, each backed by a static BindableProperty registered
 * with a default value. Each CLR setter returns early on an equal value and otherwise calls
 * SetValue and then OnPropertyChanged. Static handlers copy values into the named XAML elements
 * and work out visibility from them. The constructor runs the four visibility handlers with false,
 * so the counter, arrows and both buttons start hidden. Each tap handler raises its C# event and
 * then runs the matching command, so a consumer can use either one.
 */
using System;
using System.Windows.Input;
using Cyvito.Resources;
using Xamarin.Forms;

namespace Cyvito.UserControls
{
    public partial class Ticket : ContentView
    {
        /// <summary>
        /// Each of these events is raised by its tap handler before the command of the same name
        /// runs. It is raised even when that command is null or refuses to execute, with this
        /// control as sender and a fresh EventArgs.
        /// </summary>
        public event EventHandler<EventArgs> LeftTapped;
        public event EventHandler<EventArgs> RightTapped;
        public event EventHandler<EventArgs> UseTapped;
        public event EventHandler<EventArgs> ShowTapped;

        /// <summary>
        /// The default is null, so until a command is bound or assigned, a tap only raises the
        /// LeftTapped event.
        /// </summary>
        public static readonly BindableProperty LeftTappedCommandProperty =
            BindableProperty.Create(nameof(LeftTappedCommand), typeof(ICommand), typeof(Ticket), null);

        /// <summary>
        /// Bindings and XAML write through SetValue on the BindableProperty directly, so the
        /// equality check in this setter runs only when code assigns the CLR property.
        /// </summary>
        public ICommand LeftTappedCommand
        {
            get { return (ICommand)GetValue(LeftTappedCommandProperty); }
            set
            {
                // object.Equals falls back to reference equality for commands that do not override
                // Equals, so assigning the same instance again sends no notification.
                if (object.Equals(LeftTappedCommand, value))
                    return;
                SetValue(LeftTappedCommandProperty, value);
                OnPropertyChanged(nameof(LeftTappedCommand));
            }
        }
        public static readonly BindableProperty RightTappedCommandProperty =
            BindableProperty.Create(nameof(RightTappedCommand), typeof(ICommand), typeof(Ticket), null);

        public ICommand RightTappedCommand
        {
            get { return (ICommand)GetValue(RightTappedCommandProperty); }
            set
            {
                if (object.Equals(RightTappedCommand, value))
                    return;
                SetValue(RightTappedCommandProperty, value);
                OnPropertyChanged(nameof(RightTappedCommand));
            }
        }
        public static readonly BindableProperty UseTappedCommandProperty =
            BindableProperty.Create(nameof(UseTappedCommand), typeof(ICommand), typeof(Ticket), null);

        public ICommand UseTappedCommand
        {
            get { return (ICommand)GetValue(UseTappedCommandProperty); }
            set
            {
                if (object.Equals(UseTappedCommand, value))
                    return;
                SetValue(UseTappedCommandProperty, value);
                OnPropertyChanged(nameof(UseTappedCommand));
            }
        }
        public static readonly BindableProperty ShowTappedCommandProperty =
            BindableProperty.Create(nameof(ShowTappedCommand), typeof(ICommand), typeof(Ticket), null);

        public ICommand ShowTappedCommand
        {
            get { return (ICommand)GetValue(ShowTappedCommandProperty); }
            set
            {
                if (object.Equals(ShowTappedCommand, value))
                    return;
                SetValue(ShowTappedCommandProperty, value);
                OnPropertyChanged(nameof(ShowTappedCommand));
            }
        }
        /// <summary>
        /// Defaults to null, which the route, service and validity logic below treats the same as
        /// an empty string.
        /// </summary>
        public static readonly BindableProperty LineTextProperty =
            BindableProperty.Create(nameof(LineText), typeof(string), typeof(Ticket), null);

        public string LineText
        {
            get { return (string)GetValue(LineTextProperty); }
            set
            {
                // The ordinal comparison treats a change in letter case as a new value, and it
                // counts null and an empty string as different, so switching between the two still
                // notifies.
                if (string.Equals(LineText, value, StringComparison.Ordinal))
                    return;
                SetValue(LineTextProperty, value);
                OnPropertyChanged(nameof(LineText));
            }
        }
        public static readonly BindableProperty ServiceTextProperty =
            BindableProperty.Create(nameof(ServiceText), typeof(string), typeof(Ticket), null);

        public string ServiceText
        {
            get { return (string)GetValue(ServiceTextProperty); }
            set
            {
                if (string.Equals(ServiceText, value, StringComparison.Ordinal))
                    return;
                SetValue(ServiceTextProperty, value);
                OnPropertyChanged(nameof(ServiceText));
            }
        }
        public static readonly BindableProperty FareTextProperty =
            BindableProperty.Create(nameof(FareText), typeof(string), typeof(Ticket), null);

        public string FareText
        {
            get { return (string)GetValue(FareTextProperty); }
            set
            {
                if (string.Equals(FareText, value, StringComparison.Ordinal))
                    return;
                SetValue(FareTextProperty, value);
                OnPropertyChanged(nameof(FareText));
            }
        }
        public static readonly BindableProperty FromTextProperty =
            BindableProperty.Create(nameof(FromText), typeof(string), typeof(Ticket), null);

        public string FromText
        {
            get { return (string)GetValue(FromTextProperty); }
            set
            {
                if (string.Equals(FromText, value, StringComparison.Ordinal))
                    return;
                SetValue(FromTextProperty, value);
                OnPropertyChanged(nameof(FromText));
            }
        }
        public static readonly BindableProperty ToTextProperty =
            BindableProperty.Create(nameof(ToText), typeof(string), typeof(Ticket), null);

        public string ToText
        {
            get { return (string)GetValue(ToTextProperty); }
            set
            {
                if (string.Equals(ToText, value, StringComparison.Ordinal))
                    return;
                SetValue(ToTextProperty, value);
                OnPropertyChanged(nameof(ToText));
            }
        }
        /// <summary>
        /// The default must be a decimal literal, because BindableProperty.Create checks that the
        /// default matches typeof(decimal), and an int 0 would fail that check.
        /// </summary>
        public static readonly BindableProperty PriceProperty =
            BindableProperty.Create(nameof(Price), typeof(decimal), typeof(Ticket), 0.00m);

        /// <summary>
        /// This is the price of one ticket; the price label shows Price multiplied by TicketsNum.
        /// </summary>
        public decimal Price
        {
            get { return (decimal)GetValue(PriceProperty); }
            set
            {
                if (decimal.Equals(Price, value))
                    return;
                SetValue(PriceProperty, value);
                OnPropertyChanged(nameof(Price));
            }
        }
        /// <summary>
        /// Defaults to 1, and the property has no range check. Zero or a negative count is stored
        /// as given and carried into the total, for example -1 × 2.50 = -2.50.
        /// </summary>
        public static readonly BindableProperty TicketsNumProperty =
            BindableProperty.Create(nameof(TicketsNum), typeof(int), typeof(Ticket), 1);

        public int TicketsNum
        {
            get { return (int)GetValue(TicketsNumProperty); }
            set
            {
                if (TicketsNum == value)
                    return;
                SetValue(TicketsNumProperty, value);
                OnPropertyChanged(nameof(TicketsNum));
            }
        }
        public static readonly BindableProperty IsActivatedProperty =
            BindableProperty.Create(nameof(IsActivated), typeof(bool), typeof(Ticket), false);

        public bool IsActivated
        {
            get { return (bool)GetValue(IsActivatedProperty); }
            set
            {
                if (IsActivated == value)
                    return;
                SetValue(IsActivatedProperty, value);
                OnPropertyChanged(nameof(IsActivated));
            }
        }
        public static readonly BindableProperty IsExpiredProperty =
            BindableProperty.Create(nameof(IsExpired), typeof(bool), typeof(Ticket), false);

        public bool IsExpired
        {
            get { return (bool)GetValue(IsExpiredProperty); }
            set
            {
                if (IsExpired == value)
                    return;
                SetValue(IsExpiredProperty, value);
                OnPropertyChanged(nameof(IsExpired));
            }
        }
        /// <summary>
        /// This flag and the three after it default to false, which matches the false values the
        /// constructor passes to their handlers.
        /// </summary>
        public static readonly BindableProperty IsTicketNumEnabledProperty =
            BindableProperty.Create(nameof(IsTicketNumEnabled), typeof(bool), typeof(Ticket), false);

        public bool IsTicketNumEnabled
        {
            get { return (bool)GetValue(IsTicketNumEnabledProperty); }
            set
            {
                if (IsTicketNumEnabled == value)
                    return;
                SetValue(IsTicketNumEnabledProperty, value);
                OnPropertyChanged(nameof(IsTicketNumEnabled));
            }
        }
        public static readonly BindableProperty IsTicketNumChangeEnabledProperty =
            BindableProperty.Create(nameof(IsTicketNumChangeEnabled), typeof(bool), typeof(Ticket), false);

        public bool IsTicketNumChangeEnabled
        {
            get { return (bool)GetValue(IsTicketNumChangeEnabledProperty); }
            set
            {
                if (IsTicketNumChangeEnabled == value)
                    return;
                SetValue(IsTicketNumChangeEnabledProperty, value);
                OnPropertyChanged(nameof(IsTicketNumChangeEnabled));
            }
        }
        public static readonly BindableProperty IsUseButtonEnabledProperty =
            BindableProperty.Create(nameof(IsUseButtonEnabled), typeof(bool), typeof(Ticket), false);

        public bool IsUseButtonEnabled
        {
            get { return (bool)GetValue(IsUseButtonEnabledProperty); }
            set
            {
                if (IsUseButtonEnabled == value)
                    return;
                SetValue(IsUseButtonEnabledProperty, value);
                OnPropertyChanged(nameof(IsUseButtonEnabled));
            }
        }
        public static readonly BindableProperty IsShowButtonEnabledProperty =
            BindableProperty.Create(nameof(IsShowButtonEnabled), typeof(bool), typeof(Ticket), false);

        public bool IsShowButtonEnabled
        {
            get { return (bool)GetValue(IsShowButtonEnabledProperty); }
            set
            {
                if (IsShowButtonEnabled == value)
                    return;
                SetValue(IsShowButtonEnabledProperty, value);
                OnPropertyChanged(nameof(IsShowButtonEnabled));
            }
        }
        /// <summary>
        /// ValidFromLabel2 shows this text, and ValidFromLabel1 is shown only when the text is
        /// non-empty.
        /// </summary>
        public static readonly BindableProperty ValidFromTextProperty =
            BindableProperty.Create(nameof(ValidFromText), typeof(string), typeof(Ticket), null);

        public string ValidFromText
        {
            get { return (string)GetValue(ValidFromTextProperty); }
            set
            {
                if (string.Equals(ValidFromText, value, StringComparison.Ordinal))
                    return;
                SetValue(ValidFromTextProperty, value);
                OnPropertyChanged(nameof(ValidFromText));
            }
        }
        public static readonly BindableProperty ValidToTextProperty =
            BindableProperty.Create(nameof(ValidToText), typeof(string), typeof(Ticket), null);

        public string ValidToText
        {
            get { return (string)GetValue(ValidToTextProperty); }
            set
            {
                if (string.Equals(ValidToText, value, StringComparison.Ordinal))
                    return;
                SetValue(ValidToTextProperty, value);
                OnPropertyChanged(nameof(ValidToText));
            }
        }

        /// <summary>
        /// Builds the XAML tree and then brings the optional parts of the card into line with the
        /// property defaults.
        /// </summary>
        public Ticket()
        {
            // This must run first, because it creates the named elements that the handler calls
            // below write to.
            InitializeComponent();

            // Passing false hides the counter bar and labels, the arrows and boxes, and the Use
            // and Show buttons. Passing this as the bindable lets each handler's cast to Ticket
            // succeed.
            IsTicketNumEnabledChangedHandler(this, false, false);
            IsTicketNumChangeEnabledPropertyChangedHandler(this, false, false);
            IsUseButtonEnabledChangedHandler(this, false, false);
            IsShowButtonEnabledChangedHandler(this, false, false);
            // Reads TicketsNum through GetValue, so this shows the registered default of 1.
            TicketsNumLabel.Text = $"{TicketsNum}";
            TicketsLabel.Text = LocalizationString.Common_Ticket_s;
        }

        /// <summary>
        /// The as cast gives null for any bindable that is not a Ticket, so every handler here
        /// expects a Ticket instance.
        /// </summary>
        private static void ServiceTextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as Ticket;
            view.ServiceLabel.Text = (string)newValue;
            // Visibility is taken from the label text just written, so a null or empty service
            // string hides the label.
            view.ServiceLabel.IsVisible = !string.IsNullOrEmpty(view.ServiceLabel.Text);
        }

        private static void LineTextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as Ticket;
            view.LineLabel.Text = (string)newValue;
        }

        private static void FareTextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as Ticket;
            view.FareLabel.Text = (string)newValue;
        }

        private static void FromTextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as Ticket;
            view.FromLabel.Text = (string)newValue;
            // Both route blocks share one condition, so a route never shows with only one end. For
            // example, if FromText is set while ToText is still empty, both blocks stay hidden
            // until ToText arrives.
            view.FromBlock.IsVisible = !string.IsNullOrEmpty(view.FromLabel.Text) && !string.IsNullOrEmpty(view.ToLabel.Text);
            view.ToBlock.IsVisible = !string.IsNullOrEmpty(view.FromLabel.Text) && !string.IsNullOrEmpty(view.ToLabel.Text);
        }

        private static void ToTextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as Ticket;
            view.ToLabel.Text = (string)newValue;
            // This uses the same condition as FromTextChangedHandler, so the outcome does not
            // depend on which of the two texts is set last.
            view.FromBlock.IsVisible = !string.IsNullOrEmpty(view.FromLabel.Text) && !string.IsNullOrEmpty(view.ToLabel.Text);
            view.ToBlock.IsVisible = !string.IsNullOrEmpty(view.FromLabel.Text) && !string.IsNullOrEmpty(view.ToLabel.Text);
        }

        private static void PriceChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as Ticket;
            // Shows the total rather than the unit price. For example, Price 2.50 with TicketsNum
            // 3 gives 7.50, which is then formatted with the specifier from
            // App.Auth.RoamingData.CurrencyFormat placed inside the composite format braces.
            view.PriceLabel.Text = string.Format("{0:" + App.Auth.RoamingData.CurrencyFormat + "}", view.Price * view.TicketsNum);
        }

        private static void TicketsNumChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as Ticket;
            // Recomputes the same total as PriceChangedHandler, reading TicketsNum from the view.
            // The count label below instead takes newValue, which must be a boxed int for its cast
            // to succeed.
            view.PriceLabel.Text = string.Format("{0:" + App.Auth.RoamingData.CurrencyFormat + "}", view.Price * view.TicketsNum);
            view.TicketsNumLabel.Text = $"{(int)newValue}";
            // Reassigns the localized caption each time, so the caption does not depend on the
            // count.
            view.TicketsLabel.Text = LocalizationString.Common_Ticket_s;
        }

        private static void IsTicketNumEnabledChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as Ticket;
            // newValue must be a boxed bool, and the counter bar, the number and its caption
            // always share one visibility.
            view.TicketsNumBar.IsVisible = (bool)newValue;
            view.TicketsNumLabel.IsVisible = (bool)newValue;
            view.TicketsLabel.IsVisible = (bool)newValue;
        }

        private static void IsTicketNumChangeEnabledPropertyChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as Ticket;
            // The arrows and their boxes are shown or hidden together with the counter-change
            // flag, separately from the counter itself.
            view.LeftArrow.IsVisible = (bool)newValue;
            view.LeftBox.IsVisible = (bool)newValue;
            view.RightArrow.IsVisible = (bool)newValue;
            view.RightBox.IsVisible = (bool)newValue;
        }

        private static void IsUseButtonEnabledChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as Ticket;
            // Only visibility changes here; the button's tap still goes through OnUseTapped.
            view.UseButton.IsVisible = (bool)newValue;
        }

        private static void IsShowButtonEnabledChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as Ticket;
            // Only visibility changes here; the button's tap still goes through OnShowTapped.
            view.ShowButton.IsVisible = (bool)newValue;
        }

        private static void ValidFromTextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as Ticket;
            // Only ValidFromLabel2 receives the text. ValidFromLabel1 keeps the caption set by
            // SetTicketBarColor and only follows the same visibility.
            view.ValidFromLabel2.Text = (string)newValue;
            view.ValidFromLabel1.IsVisible = !string.IsNullOrEmpty(view.ValidFromLabel2.Text);
            view.ValidFromLabel2.IsVisible = !string.IsNullOrEmpty(view.ValidFromLabel2.Text);
        }

        private static void ValidToTextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as Ticket;
            // Same pattern as ValidFromTextChangedHandler: ValidToLabel2 takes the text, and both
            // labels hide when that text is null or empty.
            view.ValidToLabel2.Text = (string)newValue;
            view.ValidToLabel1.IsVisible = !string.IsNullOrEmpty(view.ValidToLabel2.Text);
            view.ValidToLabel2.IsVisible = !string.IsNullOrEmpty(view.ValidToLabel2.Text);
        }

        /// <summary>
        /// Colours the left bar and chooses the ValidFromLabel1 caption from IsExpired and from a
        /// bool passed in newValue.
        /// </summary>
        private static void SetTicketBarColor(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as Ticket;
            // Theme colours are looked up by key in the application resources. A missing key makes
            // the ResourceDictionary indexer throw, and a value that is not a Color fails the
            // cast.
            var colorEnabled = (Color)Application.Current.Resources["ThemeMainColor"];
            var colorActivated = (Color)Application.Current.Resources["ThemeMainAccentColor"];
            var colorExpired = Color.Red;

            // Expiry takes priority over activation. IsExpired true gives red and an empty caption
            // whatever newValue is. Otherwise a true newValue gives the accent colour and the
            // activated caption, and false gives the main colour and the valid-from caption.
            if (view.IsExpired == true)
            {
                view.LeftBarFrame.BackgroundColor = colorExpired;
                view.LeftBarBox.BackgroundColor = colorExpired;
                // With the caption cleared, ValidFromLabel1 can still be visible next to the date,
                // because its visibility depends only on ValidFromLabel2.
                view.ValidFromLabel1.Text = "";
            }
            else if ((bool)newValue == true)
            {
                view.LeftBarFrame.BackgroundColor = colorActivated;
                view.LeftBarBox.BackgroundColor = colorActivated;
                view.ValidFromLabel1.Text = LocalizationString.Common_Activated;
            }
            else
            {
                view.LeftBarFrame.BackgroundColor = colorEnabled;
                view.LeftBarBox.BackgroundColor = colorEnabled;
                view.ValidFromLabel1.Text = LocalizationString.Common_ValidFrom;
            }
        }

        void OnLeftTapped(object sender, EventArgs e)
        {
            // The event fires first and does not depend on the command, so listeners run even when
            // CanExecute returns false.
            LeftTapped?.Invoke(this, new EventArgs());
            // Copied into a local, so one and the same instance is both checked and executed.
            ICommand command = LeftTappedCommand;
            // The command always receives a null parameter, so a bound command's CanExecute and
            // Execute must accept null.
            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }

        void OnRightTapped(object sender, EventArgs e)
        {
            // Same order as OnLeftTapped: the RightTapped event first, then RightTappedCommand
            // with a null parameter if it allows execution.
            RightTapped?.Invoke(this, new EventArgs());
            ICommand command = RightTappedCommand;
            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }

        void OnUseTapped(object sender, EventArgs e)
        {
            // Same order as OnLeftTapped: the UseTapped event, then UseTappedCommand, which is
            // skipped when it is null or CanExecute(null) is false.
            UseTapped?.Invoke(this, new EventArgs());
            ICommand command = UseTappedCommand;
            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }

        void OnShowTapped(object sender, EventArgs e)
        {
            // Same order as OnLeftTapped: the ShowTapped event, then ShowTappedCommand, which is
            // skipped when it is null or CanExecute(null) is false.
            ShowTapped?.Invoke(this, new EventArgs());
            ICommand command = ShowTappedCommand;
            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }
    }
}
