/*
 * Xamarin.Forms page derived from MainTemplatePage, with its layout loaded from XAML compiled at
 * build time.
 */
using Cyvito.Models;
using Cyvito.Pages.Abstract;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    [Auth]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsessionPage : MainTemplatePage
    {
        public ConsessionPage()
        {
            // Builds the XAML-defined elements, so it must run before any named element is
            // accessed.
            InitializeComponent();
        }
    }
}
