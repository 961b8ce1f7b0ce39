/*
 * Code-behind for a compiled-XAML page derived from MainTemplatePage and carrying the Auth
 * attribute.
 */
using Cyvito.Pages.Abstract;
using Cyvito.Models;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    [Auth]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParkingPermitsPage : MainTemplatePage
    {
        public ParkingPermitsPage()
        {
            // Builds the page from its XAML, so named elements exist only after this call.
            InitializeComponent();
        }
    }
}
