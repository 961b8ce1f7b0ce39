/*
 * A content view laid out by XAML that is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.UserControls.Tickets
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Ticket_111 : ContentView
    {
        public Ticket_111 ()
        {
            // Builds the children declared in XAML before the view is used.
            InitializeComponent ();
        }
    }
}
