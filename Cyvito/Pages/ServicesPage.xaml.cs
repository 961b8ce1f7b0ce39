/*
 * Defines a services page, marked with the Auth attribute, whose content comes from its compiled
 * XAML on top of MainTemplatePage.
 */
using Cyvito.Models;
using Cyvito.Pages.Abstract;
using Cyvito.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    //Page For Services
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Auth]
    public partial class ServicesPage : MainTemplatePage
    {
        #region -- Constructors --

        public ServicesPage()
        {
            // Builds the controls declared in the page's XAML; without this call the markup's
            // content never appears.
            InitializeComponent();
        }

        #endregion    
    }
}
