/*
 * Defines a XAML-compiled page whose body views go through PageContent.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages.Abstract
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainTemplatePage : CustomContentPage
    {
        public IList<View> PageContent
        {
            get { return MainContentView.Children; }
        }

        public MainTemplatePage()
        {
            InitializeComponent();
        }
    }
}
