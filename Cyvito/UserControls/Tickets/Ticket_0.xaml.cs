/*
 * Renders one ticket card as a Xamarin.Forms view. Bindable properties carry the texts, unit
 * price, ticket count and state flags, and each property's changed callback copies the new value
 * into named child elements and switches their visibility. Some handlers combine two properties:
 * the price label uses Price and TicketsNum, and the left bar colour uses IsActivated and
 * IsExpired. Each of these handlers reads both current values from the control, so the order in
 * which the pair is set does not matter. Four tap handlers raise a matching event and then run the
 * matching command when that command allows it.
 */
using System;
using System.Windows.Input;
using Cyvito.Resources;
using Xamarin.Forms;

namespace Cyvito.UserControls.Tickets
{
    public partial class Ticket_0 : ContentView
    {
        #region public event EventHandler<EventArgs> LeftTapped;
        /// <summary>
        /// Raised by OnLeftTapped before LeftTappedCommand runs. The sender is this control and the
        /// arguments are a new empty EventArgs, so subscribers get no data about the tap.
        /// </summary>
        public event EventHandler<EventArgs> LeftTapped;
        #endregion

        #region public event EventHandler<EventArgs> RightTapped;
        /// <summary>
        /// Raised by OnRightTapped, before RightTappedCommand runs.
        /// </summary>
        public event EventHandler<EventArgs> RightTapped;
        #endregion

        #region public event EventHandler<EventArgs> UseTapped;
        /// <summary>
        /// Raised by OnUseTapped, before UseTappedCommand runs.
        /// </summary>
        public event EventHandler<EventArgs> UseTapped;
        #endregion

        #region public event EventHandler<EventArgs> ShowTapped;
        /// <summary>
        /// Raised by OnShowTapped, before ShowTappedCommand runs.
        /// </summary>
        public event EventHandler<EventArgs> ShowTapped;
        #endregion

        #region public ICommand LeftTappedCommand
        /// <summary>
        /// Has no changed callback. The command is read only when a tap happens, so a new command
        /// takes effect on the next tap.
        /// </summary>
        public ICommand LeftTappedCommand
        {
            get => (ICommand)GetValue(LeftTappedCommandProperty);
            // A binding writes through SetValue directly and skips this setter, so the equality
            // check and OnPropertyChanged run only when code assigns the property.
            set
            {
                if (Equals(LeftTappedCommand, value))
                    return;

                SetValue(LeftTappedCommandProperty, value);
                // With no argument, OnPropertyChanged takes the caller's member name, here
                // LeftTappedCommand.
                OnPropertyChanged();
            }
        }
        #endregion

        #region public ICommand RightTappedCommand
        public ICommand RightTappedCommand
        {
            get => (ICommand)GetValue(RightTappedCommandProperty);
            set
            {
                if (Equals(RightTappedCommand, value))
                    return;

                SetValue(RightTappedCommandProperty, value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region public ICommand UseTappedCommand
        public ICommand UseTappedCommand
        {
            get => (ICommand)GetValue(UseTappedCommandProperty);
            set
            {
                if (Equals(UseTappedCommand, value))
                    return;

                SetValue(UseTappedCommandProperty, value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region public ICommand ShowTappedCommand
        public ICommand ShowTappedCommand
        {
            get => (ICommand)GetValue(ShowTappedCommandProperty);
            set
            {
                if (Equals(ShowTappedCommand, value))
                    return;

                SetValue(ShowTappedCommandProperty, value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region public string LineText
        /// <summary>
        /// Has no default text. LineTextChangedHandler writes it into LineLabel and never hides
        /// that label.
        /// </summary>
        public string LineText
        {
            get => (string)GetValue(LineTextProperty);
            set
            {
                // The comparison is ordinal and treats two nulls as equal, so assigning null when
                // the value is already null returns early.
                if (string.Equals(LineText, value, StringComparison.Ordinal))
                    return;

                SetValue(LineTextProperty, value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region public string ServiceText
        /// <summary>
        /// Shown in ServiceLabel, which is hidden while this text is null or empty.
        /// </summary>
        public string ServiceText
        {
            get => (string)GetValue(ServiceTextProperty);
            set
            {
                if (string.Equals(ServiceText, value, StringComparison.Ordinal))
                    return;

                SetValue(ServiceTextProperty, value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region public string FareText
        public string FareText
        {
            get => (string)GetValue(FareTextProperty);
            set
            {
                if (string.Equals(FareText, value, StringComparison.Ordinal))
                    return;

                SetValue(FareTextProperty, value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region public string FromText
        /// <summary>
        /// Shown only together with ToText. The From and To blocks stay hidden until both texts are
        /// non-empty.
        /// </summary>
        public string FromText
        {
            get => (string)GetValue(FromTextProperty);
            set
            {
                if (string.Equals(FromText, value, StringComparison.Ordinal))
                    return;

                SetValue(FromTextProperty, value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region public string ToText
        public string ToText
        {
            get => (string)GetValue(ToTextProperty);
            set
            {
                if (string.Equals(ToText, value, StringComparison.Ordinal))
                    return;

                SetValue(ToTextProperty, value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region public decimal Price
        /// <summary>
        /// This is the unit price. The label shows this value multiplied by TicketsNum, not Price
        /// alone.
        /// </summary>
        public decimal Price
        {
            get => (decimal)GetValue(PriceProperty);
            set
            {
                // decimal.Equals compares by value, so assigning 1.00m over 1.0m counts as no
                // change and returns early.
                if (decimal.Equals(Price, value))
                    return;

                SetValue(PriceProperty, value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region public int TicketsNum
        /// <summary>
        /// Has no range check. A count of 0 shows 0 and makes the displayed total zero, and a
        /// negative count gives a negative total.
        /// </summary>
        public int TicketsNum
        {
            get => (int)GetValue(TicketsNumProperty);
            set
            {
                if (TicketsNum == value)
                    return;

                SetValue(TicketsNumProperty, value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region public bool IsActivated
        /// <summary>
        /// Turns the bar to the accent colour only while IsExpired is false, because expiry takes
        /// priority in SetTicketBarColor.
        /// </summary>
        public bool IsActivated
        {
            get => (bool)GetValue(IsActivatedProperty);
            set
            {
                if (IsActivated == value)
                    return;

                SetValue(IsActivatedProperty, value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region public bool IsExpired
        /// <summary>
        /// Its changed callback is SetTicketBarColor, shared with IsActivated.
        /// </summary>
        public bool IsExpired
        {
            get => (bool)GetValue(IsExpiredProperty);
            set
            {
                if (IsExpired == value)
                    return;

                SetValue(IsExpiredProperty, value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region public bool IsTicketNumEnabled
        /// <summary>
        /// Shows or hides the count bar, the count number and its caption together.
        /// </summary>
        public bool IsTicketNumEnabled
        {
            get => (bool)GetValue(IsTicketNumEnabledProperty);
            set
            {
                if (IsTicketNumEnabled == value)
                    return;

                SetValue(IsTicketNumEnabledProperty, value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region public bool IsTicketNumChangeEnabled
        /// <summary>
        /// Shows or hides the two arrows and their boxes. It is independent of IsTicketNumEnabled,
        /// so the arrows can show while the count is hidden.
        /// </summary>
        public bool IsTicketNumChangeEnabled
        {
            get => (bool)GetValue(IsTicketNumChangeEnabledProperty);
            set
            {
                if (IsTicketNumChangeEnabled == value)
                    return;

                SetValue(IsTicketNumChangeEnabledProperty, value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region public bool IsUseButtonEnabled
        /// <summary>
        /// Controls only the visibility of UseButton. The tap still goes through OnUseTapped.
        /// </summary>
        public bool IsUseButtonEnabled
        {
            get => (bool)GetValue(IsUseButtonEnabledProperty);
            set
            {
                if (IsUseButtonEnabled == value)
                    return;

                SetValue(IsUseButtonEnabledProperty, value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region public bool IsShowButtonEnabled
        /// <summary>
        /// Controls only the visibility of ShowButton.
        /// </summary>
        public bool IsShowButtonEnabled
        {
            get => (bool)GetValue(IsShowButtonEnabledProperty);
            set
            {
                if (IsShowButtonEnabled == value)
                    return;

                SetValue(IsShowButtonEnabledProperty, value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region public string ValidFromText
        /// <summary>
        /// Fills ValidFromLabel2. The caption next to it, ValidFromLabel1, gets its text from
        /// SetTicketBarColor and its visibility from this property.
        /// </summary>
        public string ValidFromText
        {
            get => (string)GetValue(ValidFromTextProperty);
            set
            {
                if (string.Equals(ValidFromText, value, StringComparison.Ordinal))
                    return;

                SetValue(ValidFromTextProperty, value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region public string ValidToText
        /// <summary>
        /// Fills ValidToLabel2, and shows or hides it together with ValidToLabel1.
        /// </summary>
        public string ValidToText
        {
            get => (string)GetValue(ValidToTextProperty);
            set
            {
                if (string.Equals(ValidToText, value, StringComparison.Ordinal))
                    return;

                SetValue(ValidToTextProperty, value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region public Ticket_0()
        public Ticket_0()
        {
            // Must run first, because every handler called below touches named elements that
            // InitializeComponent creates. Before it runs, those fields are null.
            InitializeComponent();
            // A changed callback does not fire while a property still holds its default, and all
            // four flags default to false. Calling each handler here with false hides the elements
            // whatever the markup set.
            IsTicketNumEnabledChangedHandler(this, false, false);
            IsTicketNumChangeEnabledPropertyChangedHandler(this, false, false);
            IsUseButtonEnabledChangedHandler(this, false, false);
            IsShowButtonEnabledChangedHandler(this, false, false);
            // TicketsNum is still its default of 1 here, so this writes "1". The price label is
            // not set here; it keeps its markup text until Price or TicketsNum first changes.
            TicketsNumLabel.Text = $"{TicketsNum}";
            TicketsLabel.Text = LocalizationString.Common_Ticket_s;
        }
        #endregion

        #region private static void ServiceTextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        private static void ServiceTextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            // The handler is registered only on Ticket_0 properties, so the as-cast always yields
            // this control. Every handler below uses the same pattern.
            var ticket = bindable as Ticket_0;
            ticket.ServiceLabel.Text = (string)newValue;

            // Visibility is read back from the label after assignment, so both null and an empty
            // string hide it.
            ticket.ServiceLabel.IsVisible = !string.IsNullOrEmpty(ticket.ServiceLabel.Text);
        }
        #endregion

        #region private static void LineTextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        private static void LineTextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var ticket = bindable as Ticket_0;
            // The label gets no visibility toggle, so an empty LineText leaves a visible but blank
            // label.
            ticket.LineLabel.Text = (string)newValue;
        }
        #endregion

        #region private static void FareTextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        private static void FareTextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var ticket = bindable as Ticket_0;
            ticket.FareLabel.Text = (string)newValue;
        }
        #endregion

        #region private static void FromTextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        private static void FromTextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var ticket = bindable as Ticket_0;
            ticket.FromLabel.Text = (string)newValue;

            // Both blocks share one condition, so they appear and disappear together. For example,
            // FromText "A" with ToText still null keeps both hidden until ToText arrives.
            ticket.FromBlock.IsVisible = !string.IsNullOrEmpty(ticket.FromLabel.Text) && !string.IsNullOrEmpty(ticket.ToLabel.Text);
            ticket.ToBlock.IsVisible = !string.IsNullOrEmpty(ticket.FromLabel.Text) && !string.IsNullOrEmpty(ticket.ToLabel.Text);
        }
        #endregion

        #region private static void ToTextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        private static void ToTextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var ticket = bindable as Ticket_0;
            ticket.ToLabel.Text = (string)newValue;

            // Repeats the check in FromTextChangedHandler so that whichever of the two texts is
            // set last reveals the blocks.
            ticket.FromBlock.IsVisible = !string.IsNullOrEmpty(ticket.FromLabel.Text) && !string.IsNullOrEmpty(ticket.ToLabel.Text);
            ticket.ToBlock.IsVisible = !string.IsNullOrEmpty(ticket.FromLabel.Text) && !string.IsNullOrEmpty(ticket.ToLabel.Text);
        }
        #endregion

        #region private static void PriceChangedHandler(BindableObject bindable, object oldValue, object newValue)
        private static void PriceChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var ticket = bindable as Ticket_0;
            // CurrencyFormat is spliced into a composite format string. For example, "C2" gives
            // "{0:C2}", and Price 2.50 with TicketsNum 3 formats 7.50 in the current culture. The
            // handler reads ticket.Price, not newValue, which is valid because the property
            // already holds the new value. App.Auth.RoamingData must be non-null here.
            ticket.PriceLabel.Text = string.Format("{0:" + App.Auth.RoamingData.CurrencyFormat + "}", ticket.Price * ticket.TicketsNum);
        }
        #endregion

        #region private static void TicketsNumChangedHandler(BindableObject bindable, object oldValue, object newValue)
        private static void TicketsNumChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var ticket = bindable as Ticket_0;
            // Repeats the total from PriceChangedHandler so that changing either factor updates
            // the label.
            ticket.PriceLabel.Text = string.Format("{0:" + App.Auth.RoamingData.CurrencyFormat + "}", ticket.Price * ticket.TicketsNum);

            // newValue equals ticket.TicketsNum at this point, so either could be used.
            ticket.TicketsNumLabel.Text = $"{(int)newValue}";

            // Assigns the same localized caption on every change. The caption does not depend on
            // the count.
            ticket.TicketsLabel.Text = LocalizationString.Common_Ticket_s;
        }
        #endregion

        #region private static void IsTicketNumEnabledChangedHandler(BindableObject bindable, object oldValue, object newValue)
        private static void IsTicketNumEnabledChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var ticket = bindable as Ticket_0;
            // The bar, the count and its caption always share one visibility.
            ticket.TicketsNumBar.IsVisible = (bool)newValue;
            ticket.TicketsNumLabel.IsVisible = (bool)newValue;
            ticket.TicketsLabel.IsVisible = (bool)newValue;
        }
        #endregion

        #region private static void IsTicketNumChangeEnabledPropertyChangedHandler(BindableObject bindable, object oldValue, object newValue)
        private static void IsTicketNumChangeEnabledPropertyChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var ticket = bindable as Ticket_0;
            // All four arrow elements follow the flag together, so there is never a left arrow
            // without a right arrow.
            ticket.LeftArrow.IsVisible = (bool)newValue;
            ticket.LeftBox.IsVisible = (bool)newValue;
            ticket.RightArrow.IsVisible = (bool)newValue;
            ticket.RightBox.IsVisible = (bool)newValue;
        }
        #endregion

        #region private static void IsUseButtonEnabledChangedHandler(BindableObject bindable, object oldValue, object newValue)
        private static void IsUseButtonEnabledChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var ticket = bindable as Ticket_0;
            // Only visibility changes here; IsEnabled on the button is not touched.
            ticket.UseButton.IsVisible = (bool)newValue;
        }
        #endregion

        #region private static void IsShowButtonEnabledChangedHandler(BindableObject bindable, object oldValue, object newValue)
        private static void IsShowButtonEnabledChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var ticket = bindable as Ticket_0;
            ticket.ShowButton.IsVisible = (bool)newValue;
        }
        #endregion

        #region private static void ValidFromTextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        private static void ValidFromTextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var ticket = bindable as Ticket_0;
            // The value label's text drives the visibility of both labels below.
            ticket.ValidFromLabel2.Text = (string)newValue;

            // The caption and the value appear only together. An expired ticket with a
            // ValidFromText keeps the caption visible, but SetTicketBarColor has set the caption's
            // text to an empty string.
            ticket.ValidFromLabel1.IsVisible = !string.IsNullOrEmpty(ticket.ValidFromLabel2.Text);
            ticket.ValidFromLabel2.IsVisible = !string.IsNullOrEmpty(ticket.ValidFromLabel2.Text);
        }
        #endregion

        #region private static void ValidToTextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        private static void ValidToTextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var ticket = bindable as Ticket_0;
            // Follows the same pattern as ValidFromTextChangedHandler. No other handler changes
            // the ValidTo caption's text.
            ticket.ValidToLabel2.Text = (string)newValue;

            ticket.ValidToLabel1.IsVisible = !string.IsNullOrEmpty(ticket.ValidToLabel2.Text);
            ticket.ValidToLabel2.IsVisible = !string.IsNullOrEmpty(ticket.ValidToLabel2.Text);
        }
        #endregion

        #region private static void SetTicketBarColor(BindableObject bindable, object oldValue, object newValue)
        /// <summary>
        /// Runs as the changed callback of IsActivated and of IsExpired, and reads both from the
        /// control, which already holds the new value when the callback runs. Until either first
        /// changes, the bar and the caption keep what the markup gives them.
        /// </summary>
        private static void SetTicketBarColor(BindableObject bindable, object oldValue, object newValue)
        {
            // Uses the same as-cast pattern as the other handlers. Both flags are then read from
            // the control, not from newValue, because newValue belongs to only one of the two
            // properties.
            var ticket = bindable as Ticket_0;
            // Both resource keys must exist and hold a Color, or this cast fails on every
            // IsActivated or IsExpired change.
            var themeMainColor = (Color)Application.Current.Resources["ThemeMainColor"];
            var themeMainAccentColor = (Color)Application.Current.Resources["ThemeMainAccentColor"];
            // This red is fixed and does not come from the theme resources, unlike the other two
            // colours.
            var errorColor = Color.Red;

            // Expiry takes priority: with IsExpired true and IsActivated true, the bar is red and
            // the caption is empty.
            if (ticket.IsExpired)
            {
                ticket.LeftBarFrame.BackgroundColor = errorColor;
                ticket.LeftBarBox.BackgroundColor = errorColor;
                // Clears the caption without hiding it. Its visibility stays tied to
                // ValidFromText.
                ticket.ValidFromLabel1.Text = "";
            }
            else
            {
                if (ticket.IsActivated)
                {
                    ticket.LeftBarFrame.BackgroundColor = themeMainAccentColor;
                    ticket.LeftBarBox.BackgroundColor = themeMainAccentColor;
                    // Activated and not expired: the caption gives the activated wording in place
                    // of the valid-from label.
                    ticket.ValidFromLabel1.Text = LocalizationString.Common_Activated;
                }
                else
                {
                    ticket.LeftBarFrame.BackgroundColor = themeMainColor;
                    ticket.LeftBarBox.BackgroundColor = themeMainColor;
                    // Neither flag is set: the bar uses the main theme colour, and the caption
                    // reads as a valid-from label.
                    ticket.ValidFromLabel1.Text = LocalizationString.Common_ValidFrom;
                }
            }
        }
        #endregion

        #region private void OnLeftTapped(object sender, EventArgs e)
        /// <summary>
        /// The event fires before the command. If a subscriber throws, the command does not run.
        /// </summary>
        private void OnLeftTapped(object sender, EventArgs e)
        {
            LeftTapped?.Invoke(this, new EventArgs());

            // A null command gives null from the conditional access, and null is not true, so
            // nothing runs. The parameter is always null.
            if (LeftTappedCommand?.CanExecute(null) == true)
                LeftTappedCommand.Execute(null);
        }
        #endregion

        #region private void OnRightTapped(object sender, EventArgs e)
        private void OnRightTapped(object sender, EventArgs e)
        {
            RightTapped?.Invoke(this, new EventArgs());

            // Uses the same event-then-command order and null check as OnLeftTapped.
            if (RightTappedCommand?.CanExecute(null) == true)
                RightTappedCommand.Execute(null);
        }
        #endregion

        #region private void OnUseTapped(object sender, EventArgs e)
        private void OnUseTapped(object sender, EventArgs e)
        {
            UseTapped?.Invoke(this, new EventArgs());

            // Uses the same order as OnLeftTapped. The button's visibility is governed separately
            // by IsUseButtonEnabled.
            if (UseTappedCommand?.CanExecute(null) == true)
                UseTappedCommand.Execute(null);
        }
        #endregion

        #region private void OnShowTapped(object sender, EventArgs e)
        private void OnShowTapped(object sender, EventArgs e)
        {
            ShowTapped?.Invoke(this, new EventArgs());

            // Uses the same order as OnLeftTapped. The button's visibility is governed separately
            // by IsShowButtonEnabled.
            if (ShowTappedCommand?.CanExecute(null) == true)
                ShowTappedCommand.Execute(null);
        }
        #endregion

        #region public static readonly BindableProperty LeftTappedCommandProperty = BindableProperty.Create(nameof(LeftTappedCommand), typeof(ICommand), typeof(Ticket_0), null, BindingMode.TwoWay);
        /// <summary>
        /// Defaults to null and has no changed callback. Until it is set, a left tap only raises
        /// the LeftTapped event.
        /// </summary>
        public static readonly BindableProperty LeftTappedCommandProperty = BindableProperty.Create(nameof(LeftTappedCommand), typeof(ICommand), typeof(Ticket_0), null, BindingMode.TwoWay);
        #endregion
        
        #region public static readonly BindableProperty RightTappedCommandProperty = BindableProperty.Create(nameof(RightTappedCommand), typeof(ICommand), typeof(Ticket_0), null, BindingMode.TwoWay);
        public static readonly BindableProperty RightTappedCommandProperty = BindableProperty.Create(nameof(RightTappedCommand), typeof(ICommand), typeof(Ticket_0), null, BindingMode.TwoWay);
        #endregion

        #region public static readonly BindableProperty UseTappedCommandProperty = BindableProperty.Create(nameof(UseTappedCommand), typeof(ICommand), typeof(Ticket_0), null, BindingMode.TwoWay);
        public static readonly BindableProperty UseTappedCommandProperty = BindableProperty.Create(nameof(UseTappedCommand), typeof(ICommand), typeof(Ticket_0), null, BindingMode.TwoWay);
        #endregion

        #region public static readonly BindableProperty ShowTappedCommandProperty = BindableProperty.Create(nameof(ShowTappedCommand), typeof(ICommand), typeof(Ticket_0), null, BindingMode.TwoWay);
        public static readonly BindableProperty ShowTappedCommandProperty = BindableProperty.Create(nameof(ShowTappedCommand), typeof(ICommand), typeof(Ticket_0), null, BindingMode.TwoWay);
        #endregion

        #region public static readonly BindableProperty LineTextProperty = BindableProperty.Create(nameof(LineText), typeof(string), typeof(Ticket_0), null, BindingMode.TwoWay, null, LineTextChangedHandler);
        /// <summary>
        /// Defaults to null. The callback first runs when a non-null value arrives, so until then
        /// LineLabel keeps its markup text.
        /// </summary>
        public static readonly BindableProperty LineTextProperty = BindableProperty.Create(nameof(LineText), typeof(string), typeof(Ticket_0), null, BindingMode.TwoWay, null, LineTextChangedHandler);
        #endregion

        #region public static readonly BindableProperty ServiceTextProperty = BindableProperty.Create(nameof(ServiceText), typeof(string), typeof(Ticket_0), null, BindingMode.TwoWay, null, ServiceTextChangedHandler);
        /// <summary>
        /// Null default: ServiceLabel keeps its markup visibility until ServiceText first changes.
        /// </summary>
        public static readonly BindableProperty ServiceTextProperty = BindableProperty.Create(nameof(ServiceText), typeof(string), typeof(Ticket_0), null, BindingMode.TwoWay, null, ServiceTextChangedHandler);
        #endregion

        #region public static readonly BindableProperty FareTextProperty = BindableProperty.Create(nameof(FareText), typeof(string), typeof(Ticket_0), null, BindingMode.TwoWay, null, FareTextChangedHandler);
        public static readonly BindableProperty FareTextProperty = BindableProperty.Create(nameof(FareText), typeof(string), typeof(Ticket_0), null, BindingMode.TwoWay, null, FareTextChangedHandler);
        #endregion

        #region public static readonly BindableProperty FromTextProperty = BindableProperty.Create(nameof(FromText), typeof(string), typeof(Ticket_0), null, BindingMode.TwoWay, null, FromTextChangedHandler);
        /// <summary>
        /// Null default: the From and To blocks keep their markup visibility until FromText or
        /// ToText first changes.
        /// </summary>
        public static readonly BindableProperty FromTextProperty = BindableProperty.Create(nameof(FromText), typeof(string), typeof(Ticket_0), null, BindingMode.TwoWay, null, FromTextChangedHandler);
        #endregion

        #region public static readonly BindableProperty ToTextProperty = BindableProperty.Create(nameof(ToText), typeof(string), typeof(Ticket_0), null, BindingMode.TwoWay, null, ToTextChangedHandler);
        public static readonly BindableProperty ToTextProperty = BindableProperty.Create(nameof(ToText), typeof(string), typeof(Ticket_0), null, BindingMode.TwoWay, null, ToTextChangedHandler);
        #endregion

        #region public static readonly BindableProperty PriceProperty = BindableProperty.Create(nameof(Price), typeof(decimal), typeof(Ticket_0), 0m, BindingMode.TwoWay, null, PriceChangedHandler);
        /// <summary>
        /// With a default of 0m, assigning 0 to a new control fires no callback, so the price label
        /// keeps its markup text.
        /// </summary>
        public static readonly BindableProperty PriceProperty = BindableProperty.Create(nameof(Price), typeof(decimal), typeof(Ticket_0), 0m, BindingMode.TwoWay, null, PriceChangedHandler);
        #endregion

        #region public static readonly BindableProperty TicketsNumProperty = BindableProperty.Create(nameof(TicketsNum), typeof(int), typeof(Ticket_0), 1, BindingMode.TwoWay, null, TicketsNumChangedHandler);
        /// <summary>
        /// With a default of 1, TicketsNumChangedHandler does not run until the count first differs
        /// from 1, so the constructor fills the count label and its caption for the default.
        /// </summary>
        public static readonly BindableProperty TicketsNumProperty = BindableProperty.Create(nameof(TicketsNum), typeof(int), typeof(Ticket_0), 1, BindingMode.TwoWay, null, TicketsNumChangedHandler);
        #endregion

        #region public static readonly BindableProperty IsActivatedProperty = BindableProperty.Create(nameof(IsActivated), typeof(bool), typeof(Ticket_0), false, BindingMode.TwoWay, null, SetTicketBarColor);
        /// <summary>
        /// Wired to SetTicketBarColor, as is IsExpired.
        /// </summary>
        public static readonly BindableProperty IsActivatedProperty = BindableProperty.Create(nameof(IsActivated), typeof(bool), typeof(Ticket_0), false, BindingMode.TwoWay, null, SetTicketBarColor);
        #endregion

        #region public static readonly BindableProperty IsExpiredProperty = BindableProperty.Create(nameof(IsExpired), typeof(bool), typeof(Ticket_0), false, BindingMode.TwoWay, null, SetTicketBarColor);
        /// <summary>
        /// Shares SetTicketBarColor with IsActivated.
        /// </summary>
        public static readonly BindableProperty IsExpiredProperty = BindableProperty.Create(nameof(IsExpired), typeof(bool), typeof(Ticket_0), false, BindingMode.TwoWay, null, SetTicketBarColor);
        #endregion

        #region public static readonly BindableProperty IsTicketNumEnabledProperty = BindableProperty.Create(nameof(IsTicketNumEnabled), typeof(bool), typeof(Ticket_0), false, BindingMode.TwoWay, null, IsTicketNumEnabledChangedHandler);
        /// <summary>
        /// Because the default is false, this callback would never hide the elements on a new
        /// control; the constructor calls it with false for that reason.
        /// </summary>
        public static readonly BindableProperty IsTicketNumEnabledProperty = BindableProperty.Create(nameof(IsTicketNumEnabled), typeof(bool), typeof(Ticket_0), false, BindingMode.TwoWay, null, IsTicketNumEnabledChangedHandler);
        #endregion

        #region public static readonly BindableProperty IsTicketNumChangeEnabledProperty = BindableProperty.Create(nameof(IsTicketNumChangeEnabled), typeof(bool), typeof(Ticket_0), false, BindingMode.TwoWay, null, IsTicketNumChangeEnabledPropertyChangedHandler);
        public static readonly BindableProperty IsTicketNumChangeEnabledProperty = BindableProperty.Create(nameof(IsTicketNumChangeEnabled), typeof(bool), typeof(Ticket_0), false, BindingMode.TwoWay, null, IsTicketNumChangeEnabledPropertyChangedHandler);
        #endregion

        #region public static readonly BindableProperty IsUseButtonEnabledProperty = BindableProperty.Create(nameof(IsUseButtonEnabled), typeof(bool), typeof(Ticket_0), false, BindingMode.TwoWay, null, IsUseButtonEnabledChangedHandler);
        /// <summary>
        /// Also defaults to false, so the constructor applies the hidden state to UseButton itself.
        /// </summary>
        public static readonly BindableProperty IsUseButtonEnabledProperty = BindableProperty.Create(nameof(IsUseButtonEnabled), typeof(bool), typeof(Ticket_0), false, BindingMode.TwoWay, null, IsUseButtonEnabledChangedHandler);
        #endregion

        #region public static readonly BindableProperty IsShowButtonEnabledProperty = BindableProperty.Create(nameof(IsShowButtonEnabled), typeof(bool), typeof(Ticket_0), false, BindingMode.TwoWay, null, IsShowButtonEnabledChangedHandler);
        public static readonly BindableProperty IsShowButtonEnabledProperty = BindableProperty.Create(nameof(IsShowButtonEnabled), typeof(bool), typeof(Ticket_0), false, BindingMode.TwoWay, null, IsShowButtonEnabledChangedHandler);
        #endregion

        #region public static readonly BindableProperty ValidFromTextProperty = BindableProperty.Create(nameof(ValidFromText), typeof(string), typeof(Ticket_0), null, BindingMode.TwoWay, null, ValidFromTextChangedHandler);
        /// <summary>
        /// Null default: both ValidFrom labels keep their markup visibility until ValidFromText
        /// first changes.
        /// </summary>
        public static readonly BindableProperty ValidFromTextProperty = BindableProperty.Create(nameof(ValidFromText), typeof(string), typeof(Ticket_0), null, BindingMode.TwoWay, null, ValidFromTextChangedHandler);
        #endregion

        #region public static readonly BindableProperty ValidToTextProperty = BindableProperty.Create(nameof(ValidToText), typeof(string), typeof(Ticket_0), null, BindingMode.TwoWay, null, ValidToTextChangedHandler);
        /// <summary>
        /// Null default: both ValidTo labels keep their markup visibility until ValidToText first
        /// changes.
        /// </summary>
        public static readonly BindableProperty ValidToTextProperty = BindableProperty.Create(nameof(ValidToText), typeof(string), typeof(Ticket_0), null, BindingMode.TwoWay, null, ValidToTextChangedHandler);
        #endregion
    }
}
