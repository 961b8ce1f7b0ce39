/*
 * Code-behind for a XAML page based on MainTemplatePage, with its markup compiled at build time.
 */
namespace Cyvito.Pages
{
    using Abstract;
    using ViewModels;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpPage : MainTemplatePage
    {
        public HelpPage()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
