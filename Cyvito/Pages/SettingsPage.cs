/*
 * A settings page built on MainTemplatePage, with its XAML markup compiled at build time.
 */
namespace Cyvito.Pages
{
    using Cyvito.Pages.Abstract;
    using Cyvito.ViewModels;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : MainTemplatePage
    {
        public SettingsPage()
        {
            // Creates the XAML-declared controls, which cannot be used until this call returns.
            this.InitializeComponent();
        }
    }
}
