/*
 * A Xamarin.Forms view whose content comes from its XAML, compiled at build time.
 */
using Cyvito.Helpers;
using Cyvito.Models;
using Cyvito.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.UserControls.Tickets
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Ticket_112 : ContentView
    {
        public Ticket_112()
        {
            // Builds the elements declared in the XAML, so named elements are null before this
            // call.
            InitializeComponent();
        }
    }
}
