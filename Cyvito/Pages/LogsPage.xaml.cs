/*
 * Code-behind for a XAML page built on MainTemplatePage; its constructor only loads the page's
 * compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogsPage : Abstract.MainTemplatePage
    {

        public LogsPage()
        {
            InitializeComponent();
        }
    }
}
