/*
 * Code-behind for a page marked with the Auth attribute that loads its compiled XAML and delegates
 * back-button presses to the base page.
 */
using Cyvito.Models;
using Cyvito.Pages.Abstract;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    [Auth]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParkingPage : MainTemplatePage
    {
        public ParkingPage()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // Xamarin.Forms treats a true result as handled and skips the default back navigation.
            return ContentPageOnBackButtonPressed();
        }
    }
}
