/*
 * Page with no logic of its own; XAML supplies its content, and MainTemplatePage its behaviour.
 */
using Cyvito.Pages.Abstract;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages.Hidden
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestPage : MainTemplatePage
    {
        public TestPage()
        {
            InitializeComponent();
        }
    }
}
