/*
 * Xamarin.Forms view whose layout and content come from its paired XAML markup.
 */
using Xamarin.Forms;

namespace Cyvito.UserControls.Tickets
{
    public partial class Ticket_51 : ContentView
    {
        public Ticket_51()
        {
            InitializeComponent();
        }
    }
}
