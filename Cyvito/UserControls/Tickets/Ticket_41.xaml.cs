/*
 * A Xamarin.Forms content view whose layout comes from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.UserControls.Tickets
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Ticket_41 : ContentView
    {
        public Ticket_41()
        {
            // Builds the XAML-declared children; without this call the view would stay empty.
            InitializeComponent();
        }
    }
}
