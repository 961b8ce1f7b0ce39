/*
 * Xamarin.Forms page built on MainTemplatePage whose constructor only loads its compiled XAML
 * layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : Abstract.MainTemplatePage
    {
        public AboutPage()
        {
            // Elements named in the XAML are unset until this call runs.
            InitializeComponent();
        }
    }
}
