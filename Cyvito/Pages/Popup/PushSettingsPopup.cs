/*
 * Defines a popup page built from compiled XAML, derived from CustomPopup and marked with Auth.
 */
namespace Cyvito.Pages.Popup
{
    using Cyvito.Models;
    using Cyvito.Pages.Abstract;
    using Xamarin.Forms.Xaml;

    [Auth]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PushSettingsPopup : CustomPopup
    {
        public PushSettingsPopup()
        {
            // Builds the page from its compiled XAML, so named elements exist only after this
            // call.
            InitializeComponent();
        }
    }
}
