/*
 * Code-behind for a page whose layout comes from compiled XAML, built on the shared main template.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Cyvito.Models;
using Cyvito.Pages.Abstract;

namespace Cyvito.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Auth]
    public partial class TicketDetailsPage : MainTemplatePage
    {
        public TicketDetailsPage()
        {
            // Builds the XAML-declared controls; named elements stay null until this call.
            InitializeComponent();
        }
    }
}
