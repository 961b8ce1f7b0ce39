/*
 * Declares an Auth-marked Xamarin.Forms page whose constructor only loads its XAML-compiled
 * layout.
 */
using Cyvito.Models;
using Cyvito.Pages.Abstract;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    [Auth]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedbackPage : MainTemplatePage
    {
        public FeedbackPage()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
