/*
 * Code-behind for a Xamarin.Forms page whose layout comes entirely from its XAML, compiled at
 * build time.
 */
using Cyvito.Models;
using Cyvito.MarkupExtensions;
using Cyvito.Pages.Abstract;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages {
    [Auth]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParkingPermitDetailsPage : MainTemplatePage {
        public ParkingPermitDetailsPage() {
            // Loads the XAML layout; named elements from the XAML stay null until this call runs.
            InitializeComponent();
        }
    }
}
