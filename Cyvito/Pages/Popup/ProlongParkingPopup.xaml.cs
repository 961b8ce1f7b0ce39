/*
 * Code-behind for a popup whose layout comes entirely from its compiled XAML.
 */
using Cyvito.Pages.Abstract;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProlongParkingPopup : CustomPopup
    {
        public ProlongParkingPopup()
        {
            // Builds the XAML-declared elements; named controls are null until this runs.
            InitializeComponent();
        }
    }
}
