using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.UserControls.Tickets
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Ticket_10 : ContentView
    {
        /// <summary>
        /// Card view; every visible value and command comes from the BindingContext.
        /// </summary>
        public Ticket_10()
        {
            // Builds the compiled XAML layout; without it the view stays empty.
            InitializeComponent();
        }
    }
}
