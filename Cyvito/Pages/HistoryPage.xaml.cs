/*
 * Code-behind for a XAML page, compiled at build time and tagged with the Auth attribute, that
 * only loads its markup.
 */
using Cyvito.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Cyvito.ViewModels;
using Cyvito.ApiModel;
using Cyvito.ApiClient;
using Cyvito.Helpers;
using Cyvito.Pages.Abstract;

namespace Cyvito.Pages
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [Auth]
    public partial class HistoryPage : MainTemplatePage
    {
        public HistoryPage()
        {
            // Builds the markup's elements, so named controls exist only after this call.
            InitializeComponent();
        }
    }
}
