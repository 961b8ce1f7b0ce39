// Stand-in for Xamarin.Essentials.Clipboard: the device's clipboard, one text; what the app copies
// is printed and kept in Text, where a test can read it.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Clipboard
    {
        public static string Text { get; private set; }

        public static Task SetTextAsync(string text)
        {
            System.Console.WriteLine($"clipboard: {text}");
            Text = text;
            return Task.CompletedTask;
        }
    }
}
