/*
 * Provides a reload view whose tap handler first notifies ReloadTapped subscribers, then runs the
 * bound ReloadCommand when one is set and allowed to execute.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Cyvito.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Reload : ContentView
    {
        public event EventHandler<EventArgs> ReloadTapped;

        /// <summary>
        /// Defaults to null and binds one way, so values flow from the binding source into the
        /// control only.
        /// </summary>
        public static BindableProperty ReloadCommandProperty = BindableProperty.Create(nameof(ReloadCommand),
                                                                                       typeof(ICommand),
                                                                                       typeof(Reload),
                                                                                       null,
                                                                                       defaultBindingMode: BindingMode.OneWay);

        public ICommand ReloadCommand
        {
            get => (ICommand)GetValue(ReloadCommandProperty);
            set
            {
                // Equal values return early, skipping SetValue and the change notification.
                if (object.Equals(this.ReloadCommand, value))
                {
                    return;
                }
                SetValue(ReloadCommandProperty, value);
                OnPropertyChanged(nameof(ReloadCommand));
            }
        }

        public Reload()
        {
            InitializeComponent();
        }

        private void OnReloadClicked(object sender, EventArgs e)
        {
            // Raised before the command check, so subscribers hear every tap even with no command
            // bound or CanExecute false.
            this.ReloadTapped?.Invoke(this, e);
            var com = this.ReloadCommand;
            // The command gets a null parameter for both CanExecute and Execute.
            if (com is null || !com.CanExecute(null))
            {
                return;
            }
            com.Execute(null);
        }
    }
}
