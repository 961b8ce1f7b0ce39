/*
 * Popup page, tagged Auth, whose content comes from its XAML, compiled at build time.
 */
using Cyvito.Models;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages.Popup
{
    [Auth]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CloseAccountPopup : Abstract.CustomPopup
    {
        public CloseAccountPopup()
        {
            // Builds the XAML-declared controls; named element fields stay null until this call
            // runs.
            InitializeComponent();
        }
    }
}
