/*
 * Page built from compiled XAML on the shared template base, tagged with the Auth attribute from
 * Models.
 */
using Cyvito.Pages.Abstract;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    [Models.Auth]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapPage : MainTemplatePage
    {
        public MapPage()
        {
            InitializeComponent();
        }
    }
}
