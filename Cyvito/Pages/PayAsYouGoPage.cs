/*
 * Compiled-XAML Xamarin.Forms page that builds on the shared template page.
 */
using Cyvito.Pages.Abstract;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Common;
using ZXing.Net.Mobile.Forms;

namespace Cyvito.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayAsYouGoPage : MainTemplatePage
    {
        public PayAsYouGoPage() =>InitializeComponent();

        /// <summary>
        /// Back presses go to the base template's handler, whose result tells Xamarin.Forms whether
        /// the press was handled.
        /// </summary>
        protected override bool OnBackButtonPressed() =>ContentPageOnBackButtonPressed();
    }
}
