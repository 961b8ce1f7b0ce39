/*
 * Code-behind for an Auth-marked page whose XAML is compiled at build time.
 */
using Cyvito.Helpers;
using Cyvito.Models;
using Cyvito.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    [Auth]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VehiclesPage : Abstract.MainTemplatePage
    {
        public VehiclesPage()
        {
            // Builds the page from its XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
