/*
 * Code-behind for a Xamarin.Forms content view whose layout is defined in XAML compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusyIndicator : ContentView
    {
        public BusyIndicator()
        {
            // Builds the child elements declared in the XAML; without this call the view stays
            // empty.
            InitializeComponent();
        }
    }
}
