using Cyvito.Models;
using System.CodeDom.Compiler;
using Xamarin.Forms.Xaml;

#pragma warning disable RCS1018

namespace Cyvito.Pages
{
    [Auth]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Pages\\NORRAROBuyTicketPage.xaml")]
    public partial class NORRAROBuyTicketPage : Abstract.MainTemplatePage
    {
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] private Cyvito.UserControls.CustomListView serviceList;
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] private Cyvito.UserControls.CustomListView lineList;
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] private Cyvito.UserControls.CustomListView tariffRouteList;
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] private Cyvito.UserControls.CustomListView originList;
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] private Cyvito.UserControls.CustomListView destinationList;
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] private Cyvito.UserControls.CustomListView fareList;
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] private Xamarin.Forms.CollectionView cartList;
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] private Cyvito.UserControls.CustomListView paymentMethodList;
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] private Xamarin.Forms.WebView PaymentWebView;

        public NORRAROBuyTicketPage()
        {
            InitializeComponent();
        }
    }
}
