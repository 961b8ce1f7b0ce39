/*
 * Code-behind for a page derived from MainTemplatePage and marked Auth; it only loads its XAML.
 */
using Cyvito.Models;
using Cyvito.Pages.Abstract;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    [Auth]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddIdentifierPage : MainTemplatePage
    {
        public AddIdentifierPage()
        {
            // Creates the controls declared in this page's XAML, which is compiled at build time.
            InitializeComponent();
        }
    }
}
