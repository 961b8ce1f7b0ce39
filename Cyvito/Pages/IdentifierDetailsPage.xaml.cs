/*
 * A XAML-compiled page derived from MainTemplatePage and marked with the Auth attribute; its only
 * code loads the XAML layout.
 */
using Cyvito.Models;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Extensions;
using Cyvito.ViewModels;
using Cyvito.Behaviors;
using Cyvito.Pages.Abstract;

namespace Cyvito.Pages
{
    [Auth]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IdentifierDetailsPage : MainTemplatePage
    {
        public IdentifierDetailsPage()
        {
            // Builds the controls declared in the XAML, so it must run before any of them are
            // accessed.
            InitializeComponent();
        }
    }
}
