/*
 * Code-behind for a content view whose layout comes from compiled XAML.
 */
namespace Cyvito.UserControls.Tickets
{
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Ticket_61 : ContentView
	{
		public Ticket_61()
		{
			// Builds the XAML-defined children.
			InitializeComponent();
		}
	}
}
