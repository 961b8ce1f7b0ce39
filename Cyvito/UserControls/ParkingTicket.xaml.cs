using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.UserControls
{
    /// <summary>
    /// Shows a parking session: zone, code, vehicle, timer, start date and end date.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParkingTicket : ContentView
    {
        /// <summary>
        /// Declarable Finish Command.
        /// </summary>
        public static readonly BindableProperty FinishCommandProperty =
        BindableProperty.Create(nameof(FinishCommand), typeof(ICommand), typeof(ParkingTicket), null,
        BindingMode.OneWay, null);
        /// <summary>
        /// Declarable Prolong Command.
        /// </summary>
        public static readonly BindableProperty ProlongCommandProperty =
            BindableProperty.Create(nameof(ProlongCommand), typeof(ICommand), typeof(ParkingTicket), null,
            BindingMode.OneWay, null);

        public ParkingTicket()
        {
            // This wires the Clicked handlers. The XAML bindings resolve against the inherited
            // BindingContext, not this control.
            InitializeComponent();
        }

        /// <summary>
        /// Occurs when Finish button will be tapped.
        /// </summary>
        public event EventHandler<EventArgs> FinishTapped;
        /// <summary>
        /// Occurs when Prolong button will be tapped.
        /// </summary>
        public event EventHandler<EventArgs> ProlongTapped;

        /// <summary>
        /// Gets or sets the Finish Command.
        /// </summary>
        public ICommand FinishCommand
        {
            get
            {
                return (ICommand)GetValue(FinishCommandProperty);
            }

            set
            {
                // An equal value returns early and skips the extra change notification.
                if (object.Equals(FinishCommand, value))
                {
                    return;
                }

                SetValue(FinishCommandProperty, value);
                // Bindings call SetValue directly and skip this setter, so this notification only
                // fires for code assignments.
                OnPropertyChanged(nameof(FinishCommand));
            }
        }

        /// <summary>
        /// Gets or sets the Prolong Command.
        /// </summary>
        public ICommand ProlongCommand
        {
            get
            {
                return (ICommand)GetValue(ProlongCommandProperty);
            }

            set
            {
                if (object.Equals(ProlongCommand, value))
                {
                    return;
                }

                SetValue(ProlongCommandProperty, value);
                OnPropertyChanged(nameof(ProlongCommand));
            }
        }

        /// <summary>
        /// Called when ProlongButton is tapped.
        /// </summary>
        private void OnProlongTapped(object sender, EventArgs e)
        {
            // The event is raised before the command runs, and it is raised even when no command
            // is bound or CanExecute returns false.
            ProlongTapped?.Invoke(this, new EventArgs());
            // The command is read once so the same instance is both checked and run. It gets a
            // null parameter.
            var cmd = ProlongCommand;
            if (cmd != null && cmd.CanExecute(null))
            {
                cmd.Execute(null);
            }
        }

        /// <summary>
        /// Called when FinishButton is tapped.
        /// </summary>
        private void OnFinishTapped(object sender, EventArgs e)
        {
            // Like prolong, the event fires first, whatever the command's state.
            FinishTapped?.Invoke(this, new EventArgs());
            var cmd = FinishCommand;
            if (cmd != null && cmd.CanExecute(null))
            {
                cmd.Execute(null);
            }
        }
    }
}
