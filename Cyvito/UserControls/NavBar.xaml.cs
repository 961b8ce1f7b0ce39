/*
 * A navigation bar view with a back button, a title label and a home button. Three bindable
 * properties drive their visibility and text through static change handlers. The left and right
 * tap handlers each raise an event and then run the matching bound command.
 */
using Cyvito.Behaviors;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Cyvito.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavBar : ContentView
    {
        public NavBar()
        {
            InitializeComponent();

            // Sets the controls to the defaults of the three bindable properties (true, empty,
            // false), because property-changed handlers are not invoked for a property's default
            // value.
            leftButton.IsVisible = true;
            titleLabel.Text = "";
            homeButton.IsVisible = false;
        }

        #region Properties

        public static readonly BindableProperty IsGoBackVisibleProperty =
            BindableProperty.Create(nameof(IsGoBackVisible), typeof(bool), typeof(NavBar), true, BindingMode.TwoWay,
                                    propertyChanged: IsGoBackVisibleHandler);

        public bool IsGoBackVisible
        {
            get => (bool)GetValue(IsGoBackVisibleProperty);
            set
            {
                // Returns early on an equal value, so neither the change handler nor the extra
                // notification runs for a repeated set.
                if (IsGoBackVisible == value) return;
                SetValue(IsGoBackVisibleProperty, value);
                OnPropertyChanged(nameof(IsGoBackVisible));
            }
        }

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(NavBar), "", BindingMode.TwoWay,
                                    propertyChanged: TitleHandler);

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set
            {
                // The comparison is ordinal, so a change in letter case alone still updates the
                // label; two null titles count as equal.
                if (String.Equals(Title, value, StringComparison.Ordinal)) return;
                SetValue(TitleProperty, value);
                OnPropertyChanged(nameof(Title));
            }
        }

        public static readonly BindableProperty IsHomeButtonVisibleProperty =
            BindableProperty.Create(nameof(IsHomeButtonVisible), typeof(bool), typeof(NavBar), false, BindingMode.TwoWay,
                                    propertyChanged: IsHomeButtonVisibleHandler);

        public bool IsHomeButtonVisible
        {
            get => (bool)GetValue(IsHomeButtonVisibleProperty);
            set
            {
                if (IsHomeButtonVisible == value) return;
                SetValue(IsHomeButtonVisibleProperty, value);
                OnPropertyChanged(nameof(IsHomeButtonVisible));
            }
        }

        public static readonly BindableProperty BackTappedCommandProperty =
            BindableProperty.Create(nameof(BackTappedCommand), typeof(ICommand), typeof(NavBar), null, BindingMode.TwoWay);

        public ICommand BackTappedCommand
        {
            get => (ICommand)GetValue(BackTappedCommandProperty);
            set
            {
                // Object.Equals copes with a null current or new command without throwing, and two
                // null commands count as equal.
                if (Object.Equals(BackTappedCommand, value)) return;
                SetValue(BackTappedCommandProperty, value);
                OnPropertyChanged(nameof(BackTappedCommand));
            }
        }

        public static readonly BindableProperty HomeTappedCommandProperty =
            BindableProperty.Create(nameof(HomeTappedCommand), typeof(ICommand), typeof(NavBar), null, BindingMode.TwoWay);

        public ICommand HomeTappedCommand
        {
            get => (ICommand)GetValue(HomeTappedCommandProperty);
            set
            {
                if (object.Equals(HomeTappedCommand, value)) return;
                SetValue(HomeTappedCommandProperty, value);
                OnPropertyChanged(nameof(HomeTappedCommand));
            }
        }

        #endregion

        /// <summary>
        /// Runs after the stored value changes, whether through a binding or the setter, and
        /// mirrors the new bool onto leftButton's visibility.
        /// </summary>
        static void IsGoBackVisibleHandler(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as NavBar).leftButton.IsVisible = (bool)newValue;
        }

        /// <summary>
        /// Copies the new title into titleLabel; a null Title leaves the label with null text.
        /// </summary>
        static void TitleHandler(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as NavBar).titleLabel.Text = (string)newValue;
        }

        /// <summary>
        /// Mirrors the new bool onto homeButton, which starts hidden to match the false default.
        /// </summary>
        static void IsHomeButtonVisibleHandler(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as NavBar).homeButton.IsVisible = (bool)newValue;
        }

        public event EventHandler<EventArgs> BackTapped;
        /// <summary>
        /// Raised by the right tap handler, the same handler that runs HomeTappedCommand.
        /// </summary>
        public event EventHandler<EventArgs> BarcodeTapped;

        void OnLeftTapped(object sender, EventArgs e)
        {
            // The event fires before the command, so subscribers run first; both run on every tap.
            BackTapped?.Invoke(this, new EventArgs());

            ICommand tapGestureCommand = BackTappedCommand;

            // The command gets a null parameter; if CanExecute(null) is false, the command is
            // skipped without any signal.
            if (tapGestureCommand != null && tapGestureCommand.CanExecute(null))
                tapGestureCommand.Execute(null);
        }

        void OnRightTapped(object sender, EventArgs e)
        {
            // Mirrors OnLeftTapped for the right side: BarcodeTapped is raised first, then
            // HomeTappedCommand is checked and run.
            BarcodeTapped?.Invoke(this, new EventArgs());

            ICommand tapGestureCommand = HomeTappedCommand;

            if (tapGestureCommand != null && tapGestureCommand.CanExecute(null))
                tapGestureCommand.Execute(null);
        }
    }
}
