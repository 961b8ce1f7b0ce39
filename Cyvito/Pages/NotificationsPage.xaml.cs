/*
 * XAML page built on MainTemplatePage; its constructor only loads the compiled markup, adding no
 * logic.
 */
using Cyvito.Pages.Abstract;
using Cyvito.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsPage : MainTemplatePage
    {
        public NotificationsPage()
        {
            // Builds the controls declared in the XAML, so named elements exist only after this
            // call.
            InitializeComponent();
        }
    }
}
