// Stand-in for Xamarin.Essentials.Launcher: no other app runs here, so each URI the app asks to
// open is printed and kept in Opened (in order), where a test can read it.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static readonly List<string> Opened = new List<string>();

        public static Task OpenAsync(string uri)
        {
            if (string.IsNullOrWhiteSpace(uri))
                throw new ArgumentNullException(nameof(uri));
            Console.WriteLine($"launcher: {uri}");
            lock (Opened)
                Opened.Add(uri);
            return Task.CompletedTask;
        }

        public static Task OpenAsync(Uri uri) => OpenAsync(uri?.ToString());

        public static async Task<bool> TryOpenAsync(string uri)
        {
            await OpenAsync(uri);
            return true;
        }
    }
}
