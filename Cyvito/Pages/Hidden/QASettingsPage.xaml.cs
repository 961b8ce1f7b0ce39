/*
 * A XAML-compiled page built on MainTemplatePage, with no logic beyond loading its markup.
 */
using Microsoft.AppCenter.Crashes;
using Cyvito.Pages.Abstract;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages.Hidden
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QASettingsPage : MainTemplatePage
    {
        public QASettingsPage()
        {
            // Builds the controls declared in the paired XAML file.
            InitializeComponent();
        }
    }
}
