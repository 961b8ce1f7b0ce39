/*
 * Code-behind for a page whose layout is defined in XAML and compiled at build time; construction
 * only loads that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Cyvito.Helpers;
using Cyvito.ApiClient;
using Cyvito.UserControls;
using Cyvito.Pages.Abstract;
using Cyvito.Models;

namespace Cyvito.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Auth]
    public partial class IdentifiersPage : MainTemplatePage
    {

        public IdentifiersPage()
        {
            // Named XAML elements stay null until this call builds them, so any constructor code
            // using them must come after it.
            InitializeComponent();
        }
    }
}
