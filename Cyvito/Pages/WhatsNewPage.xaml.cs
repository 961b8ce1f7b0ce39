/*
 * Code-behind for a MainTemplatePage whose layout is declared in XAML compiled at build time.
 */
using Cyvito.Pages.Abstract;
using Stateless;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Cyvito.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WhatsNewPage : MainTemplatePage
    {
        public WhatsNewPage()
        {
            // Builds the XAML-declared elements, so it must run before any of them are used.
            InitializeComponent();
        }
    }
}
