/*
 * A Xamarin.Forms content view whose layout comes entirely from its paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Cyvito.Models;

namespace Cyvito.UserControls.Tickets
{
    public partial class Ticket_110 : ContentView
    {
        public Ticket_110()
        {
            // Builds the elements declared in XAML; without it the view renders empty.
            InitializeComponent();
        }
    }
}
