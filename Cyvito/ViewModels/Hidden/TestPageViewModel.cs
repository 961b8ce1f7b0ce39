/*
 * Offers two bindable commands, each of which starts an NFC scan session on a scanner obtained
 * from the Xamarin.Forms DependencyService and logs any non-empty result as a "DidDetect" event
 * tagged with its handler's name. Each scan runs inside the inherited
 * ExecuteBackgroundActionAsync.
 */
using Cyvito.Services.Nfc;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Cyvito.ViewModels.Abstract;

namespace Cyvito.ViewModels.Hidden
{
    public class TestPageViewModel : PageViewModel
    {
        public ICommand Command1 { get; }

        public ICommand Command2 { get; }

        public TestPageViewModel()
        {
            PageTitle = "TestPage";

            // Command runs the async lambda as a fire-and-forget delegate, so Execute returns
            // before the scan completes.
            Command1 = new Command(async () => await Handler1());

            Command2 = new Command(async () => await Handler2());
        }

        public override async Task<bool> Init()
        {
            // Fails only when the base initialisation fails; no page-specific setup follows.
            if (!await base.Init())
            {
                return false;
            }
            return true;
        }

        private async Task Handler1()
        {
            await ExecuteBackgroundActionAsync(async () =>
            {

                var data = await DependencyService.Get<INfcScanner1>().BeginSession();
                // Null or empty session results are not logged.
                if (!String.IsNullOrEmpty(data))
                {
                    App.Log.LogEvent("DidDetect", new System.Collections.Generic.Dictionary<string, string> { { "data", data } }, nameof(Handler1));
                }
            });
        }

        private async Task Handler2()
        {
            await ExecuteBackgroundActionAsync(async () =>
            {

                // Same flow as Handler1, but with the second scanner interface.
                var data = await DependencyService.Get<INfcScanner2>().BeginSession();
                if (!String.IsNullOrEmpty(data))
                {
                    App.Log.LogEvent("DidDetect", new System.Collections.Generic.Dictionary<string, string> { { "data", data } }, nameof(Handler2));
                }
            });
        }


    }
}
