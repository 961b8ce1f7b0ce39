/*
 * Xamarin.Forms code-behind for a MainTemplatePage subclass, marked with Auth and using compiled
 * XAML.
 */
using Cyvito.Models;
using Cyvito.Pages.Abstract;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    [Auth]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePaymentSourcePage : MainTemplatePage
    {
        public ChangePaymentSourcePage()
        {
            // Loads the compiled XAML layout; named elements from the XAML exist only after this
            // call.
            InitializeComponent();
        }
    }
}
