/*
 * Code-behind for a popup deriving from CustomPopup; its constructor only loads the compiled XAML
 * layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeThemePopup : Abstract.CustomPopup
    {
        public ChangeThemePopup()
        {
            InitializeComponent();
        }
    }
}
