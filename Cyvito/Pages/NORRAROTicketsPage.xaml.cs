/*
 * Code-behind for an XAML-compiled page derived from MainTemplatePage that passes back-button
 * presses to ContentPageOnBackButtonPressed.
 */
using Cyvito.Pages.Abstract;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Models.Auth]
    public partial class NORRAROTicketsPage : MainTemplatePage
    {
        public NORRAROTicketsPage()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true tells Xamarin.Forms to cancel its default back navigation, while
            // false lets it proceed.
            return this.ContentPageOnBackButtonPressed();
        }
    }
}
