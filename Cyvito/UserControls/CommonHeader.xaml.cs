/*
 * Header view built from its XAML; on iOS only, the constructor then replaces whatever padding the
 * XAML set with zero on all four sides.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommonHeader : ContentView
    {
        public CommonHeader()
        {
            InitializeComponent();

            if(Device.RuntimePlatform == Device.iOS)
            {
                this.Padding = new Thickness(0, 0, 0, 0);
            }
        }
    }
}
