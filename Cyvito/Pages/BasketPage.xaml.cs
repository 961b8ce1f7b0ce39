/*
 * Basket page derived from MainTemplatePage, with its layout compiled from XAML at build time.
 */
using Cyvito.Pages.Abstract;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BasketPage : MainTemplatePage
    {
        public BasketPage()
        {
            // Builds the controls declared in XAML, which cannot be used until this call returns.
            InitializeComponent();
        }
    }
}
