/*
 * Defines a popup whose content is declared in its compiled XAML; the code-behind only loads that
 * markup when constructed.
 */
using MagicGradients;

using Cyvito.MarkupExtensions;
using Cyvito.Models;
using Cyvito.Pages.Abstract;

using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Auth]
    public partial class BalancePopup : CustomPopup
    {
        public BalancePopup()
        {
            // Builds the elements declared in the XAML; without this call the popup would have no
            // content.
            InitializeComponent();
        }
    }
}
