/*
 * Code-behind for a compiled XAML page that only loads its markup.
 */
using Cyvito.Pages.Abstract;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonalDataPage
    {
        public PersonalDataPage()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
