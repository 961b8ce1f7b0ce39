/*
 * Code-behind for a popup whose whole layout comes from its XAML file, which is compiled at build
 * time.
 */
using Cyvito.MarkupExtensions;
using Cyvito.Pages.Abstract;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeLanguagePopup : CustomPopup
    {
        public ChangeLanguagePopup()
        {
            // Loads the controls declared in the XAML, so it must run before any of them is used.
            InitializeComponent();
        }
    }
}
