/*
 * Popup code-behind; the constructor only builds the layout defined in its XAML.
 */
using Cyvito.Models;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages.Popup
{
    [Auth]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeEmailPopup
    {
        public ChangeEmailPopup()
        {
            // Named XAML elements stay null until this call has run.
            InitializeComponent();
        }
    }
}
