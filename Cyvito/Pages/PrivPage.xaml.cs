/*
 * A Xamarin.Forms page on the shared main template, tagged with the Auth attribute.
 */
namespace Cyvito.Pages
{
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [global::Cyvito.Models.Auth]
    public partial class PrivPage : global::Cyvito.Pages.Abstract.MainTemplatePage
    {
        public PrivPage()
        {
            // Builds the page's controls from its XAML; it must run before they are used.
            InitializeComponent();
        }
    }
}
