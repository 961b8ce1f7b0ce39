/*
 * Offers two commands that each open a scan session on a scanner resolved through
 * DependencyService and log any non-empty text it returns. The two handlers run inside the base
 * class's background-action wrapper and differ only in the scanner interface and the logged source
 * name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Cyvito.Services;
using Cyvito.Services.Nfc;
using Cyvito.ViewModels.Abstract;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Page
{
    public class TestPageViewModel : PageViewModel
    {
        public ICommand Command1 { get; }

        public ICommand Command2 { get; }

        public TestPageViewModel()
        {
            PageTitle = "TestPage";

            // Because the lambda is async, executing the command returns before the scan session
            // finishes.
            Command1 = new Command(async () => { await Handler1(); });
            Command2 = new Command(async () => { await Handler2(); });
            
        }

        public override async Task<bool> Init()
        {
            // Returns false only when base initialization fails.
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
                var scanner = DependencyService.Get<INfcScanner1>();
                var response = await scanner.BeginSession();
                // A session that yields null or empty text leaves no log event.
                if (!string.IsNullOrEmpty(response))
                {
                    // The handler name, passed as the event source, tells the two scanners'
                    // otherwise identical "DidDetect" events apart.
                    App.Log.LogEvent("DidDetect", new Dictionary<string, string> { ["data"] = response }, nameof(Handler1));
                }
            });
        }

        private async Task Handler2()
        {
            await ExecuteBackgroundActionAsync(async () =>
            {
                var scanner = DependencyService.Get<INfcScanner2>();
                var response = await scanner.BeginSession();
                if (!string.IsNullOrEmpty(response))
                {
                    App.Log.LogEvent("DidDetect", new Dictionary<string, string> { ["data"] = response }, nameof(Handler2));
                }
            });
        }
    }
}
