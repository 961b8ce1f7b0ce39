/*
 * Builds the main menu page from its compiled XAML and gives it an icon image only on iOS.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenuPage : Abstract.CustomContentPage
    {
        public MainMenuPage()
        {
            InitializeComponent();
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Set after InitializeComponent, so on iOS this replaces any icon the XAML
                // assigned.
                this.IconImageSource = "menu.png";
            }
        }
    }
}
