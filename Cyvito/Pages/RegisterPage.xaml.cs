/*
 * Page whose layout is declared in XAML compiled at build time, inheriting MainTemplatePage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPage : Abstract.MainTemplatePage
    {
        public RegisterPage()
        {
            // Builds the XAML-declared layout; its only setup.
            InitializeComponent();
        }
    }
}
