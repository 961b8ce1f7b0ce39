/*
 * Relays the bindable IconText and TitleText into the named labels through property-changed
 * handlers, and runs TappedCommand when OnTapped fires.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.UserControls
{
    /// <summary>
    /// One row of the side menu: an icon (a jam-icons name), a title, and a command run on tap.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenuItem : ContentView
    {
        public MainMenuItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The handler runs only when the value changes, so leaving IconText at its default null
        /// keeps whatever the icon label already shows.
        /// </summary>
        public static readonly BindableProperty IconTextProperty =
            BindableProperty.Create(nameof(IconText), typeof(string), typeof(MainMenuItem), null,
                                    propertyChanged: IconTextHandler);

        public string IconText
        {
            get => (string)GetValue(IconTextProperty);
            set => SetValue(IconTextProperty, value);
        }

        /// <summary>
        /// Like IconText, a title left at its default null never reaches titleLabel.
        /// </summary>
        public static readonly BindableProperty TitleTextProperty =
            BindableProperty.Create(nameof(TitleText), typeof(string), typeof(MainMenuItem), null,
                                    propertyChanged: TitleTextHandler);

        public string TitleText
        {
            get => (string)GetValue(TitleTextProperty);
            set => SetValue(TitleTextProperty, value);
        }

        /// <summary>
        /// Executed from OnTapped with a null parameter.
        /// </summary>
        public static readonly BindableProperty TappedCommandProperty =
            BindableProperty.Create(nameof(TappedCommand), typeof(ICommand), typeof(MainMenuItem), null);

        public ICommand TappedCommand
        {
            get => (ICommand)GetValue(TappedCommandProperty);
            set => SetValue(TappedCommandProperty, value);
        }

        /// <summary>
        /// The icon label's behavior swaps the name for its glyph.
        /// </summary>
        static void IconTextHandler(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as MainMenuItem).iconLabel.Text = (string)newValue;
        }

        static void TitleTextHandler(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as MainMenuItem).titleLabel.Text = (string)newValue;
        }

        /// <summary>
        /// Does nothing when no command is bound or CanExecute returns false, so a disabled command
        /// turns the tap into a no-op.
        /// </summary>
        void OnTapped(object sender, EventArgs e)
        {
            ICommand command = TappedCommand;

            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }
    }
}
