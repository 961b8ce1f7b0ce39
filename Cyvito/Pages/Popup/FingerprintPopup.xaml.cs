/*
 * Popup page built on CustomPopup and tagged Auth, whose layout is XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Cyvito.Models;
using Cyvito.Pages.Abstract;

namespace Cyvito.Pages.Popup
{
    [Auth]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FingerprintPopup : CustomPopup
    {
        public FingerprintPopup()
        {
            // Creates the elements declared in XAML, which must exist before anything uses them.
            InitializeComponent();
        }
    }
}
