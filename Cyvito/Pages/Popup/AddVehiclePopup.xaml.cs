/*
 * A CustomPopup subclass whose content comes from its compiled XAML markup.
 */
using Cyvito.Pages.Abstract;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddVehiclePopup : CustomPopup
    {
        public AddVehiclePopup()
        {
            // Without this call, the XAML-declared controls never get built.
            InitializeComponent();
        }
    }
}
