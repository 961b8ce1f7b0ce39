/*
 * A Xamarin.Forms content view whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Cyvito.Models;

namespace Cyvito.UserControls.Tickets
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Ticket_14 : ContentView
	{
		public Ticket_14()
		{
			// Builds the elements declared in the paired XAML before any of them are used.
			InitializeComponent();
		}
	}
}
