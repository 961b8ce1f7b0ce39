/*
 * Code-behind for a Xamarin.Forms page, marked Auth, with XAML compiled at build time.
 */
using Cyvito.Models;

using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    [Auth]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentPage
    {
        #region Constructors

        public PaymentPage()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }

        #endregion

    }
}
