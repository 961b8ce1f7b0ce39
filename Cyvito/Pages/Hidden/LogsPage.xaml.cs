/*
 * Code-behind for a XAML page that derives from MainTemplatePage and adds no logic of its own.
 */
using Cyvito.Pages.Abstract;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages.Hidden
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogsPage : MainTemplatePage
    {
        public LogsPage()
        {
            // Builds the page from its compiled XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
