/*
 * Start page built from compiled XAML that hands its back-button handling to the base page.
 */
using Cyvito.Pages.Abstract;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartPage : CustomContentPage
    {
        public StartPage()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // The returned value decides whether the back press counts as handled.
            return ContentPageOnBackButtonPressed();
        }
    }
}
