/*
 * Xamarin.Forms view whose content comes entirely from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.UserControls.Tickets
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Ticket_31 : ContentView
    {
        
        public Ticket_31()
        {
            // Builds the XAML-defined children; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
