/*
 * Shows or hides a barcode view when the page is tapped, but only when a view model is bound and
 * it reports a smart token. A boolean field remembers the barcode's state, and each tap animates
 * scale, rotation and fade together over 300 ms before flipping that flag.
 */
using System;
using System.Threading.Tasks;
using ZXing;
using Cyvito.Models;
using Cyvito.ViewModels.Page;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Models.Auth]
    public partial class NORRAROTicketDetailPage
    {
        /// <summary>
        /// Flipped only after an animation finishes, so a tap during an animation still sees the
        /// previous state.
        /// </summary>
        bool isBarCodeShown = false;
        private NORRAROTicketDetailPageViewModel ViewModel => (NORRAROTicketDetailPageViewModel)BindingContext;

        public NORRAROTicketDetailPage()
        {
            InitializeComponent();
        }

        private async void TappedGestureHandler(object sender, EventArgs e)
        {
            if (ViewModel == null)
                return;

            if (ViewModel.IsSmarttoken() == false)
                return;

            if (!isBarCodeShown)
            {
                barCode.IsVisible = true;
                // Starting tiny and transparent lets the animation grow and fade the barcode in.
                barCode.Scale = 0.001;
                barCode.Opacity = 0;
                await Task.WhenAll(
                    barCode.ScaleTo(1, 300),
                    barCode.RotateTo(360, 300),
                    barCode.FadeTo(1, 300)
                );
            }
            else
            {
                await Task.WhenAll(
                    barCode.ScaleTo(0.001, 300),
                    barCode.RotateTo(180, 300),
                    barCode.FadeTo(0, 300)
                );
                // Hidden only after the fade completes, so the exit animation stays visible.
                barCode.IsVisible = false;
            }

            isBarCodeShown = !isBarCodeShown;
        }
    }
}
