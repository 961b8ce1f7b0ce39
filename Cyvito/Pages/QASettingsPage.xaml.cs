/*
 * Page built on MainTemplatePage, with its layout in XAML compiled at build time.
 */
using Cyvito.Pages.Abstract;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QASettingsPage : MainTemplatePage
    {
        public QASettingsPage()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
