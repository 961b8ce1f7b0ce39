/*
 * Code-behind for a popup page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartParkingPopup : Abstract.CustomPopup
    {
        public StartParkingPopup()
        {
            // Builds the controls declared in XAML, so nothing can use them before this runs.
            InitializeComponent();
        }
    }
}
