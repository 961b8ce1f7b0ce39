// The start: launches the app as Android does when the user taps its icon, and runs it until it
// ends (Ctrl+C stops it). The app's data folder is CYVITO_DATA_DIR, else LocalApplicationData/Cyvito.
using System;

namespace AndroidHost
{
    public static class Program
    {
        public static int Main()
        {
            var app = RunningApp.Launch();
            Console.CancelKeyPress += (_, e) =>
            {
                e.Cancel = true;
                app.Stop();
            };
            app.WaitForExit();
            return app.Crash == null ? 0 : 1;
        }
    }
}
