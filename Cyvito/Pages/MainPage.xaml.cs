/*
 * Page built from compiled XAML on the shared template base, with its own back-button handling.
 */
using Cyvito.Pages.Abstract;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : MainTemplatePage
    {
        public MainPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A true result tells Xamarin.Forms the press was handled and blocks the default back
        /// navigation.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return ContentPageOnBackButtonPressed();
        }
    }
}
