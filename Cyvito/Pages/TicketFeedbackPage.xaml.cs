/*
 * Defines a page built on the main template page, compiled from XAML and marked with the Auth
 * attribute.
 */
using Cyvito.Models;
using Cyvito.Pages.Abstract;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Auth]
    public partial class TicketFeedbackPage : MainTemplatePage
    {
        public TicketFeedbackPage()
        {
            // Builds the controls declared in the page's XAML, so it must run before any of them
            // is touched.
            InitializeComponent();
        }
    }
}
