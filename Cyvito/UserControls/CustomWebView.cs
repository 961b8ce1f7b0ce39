/*
 * WebView subclass that adds no members or behavior beyond the base type.
 */
using Xamarin.Forms;

namespace Cyvito.UserControls
{
    public class CustomWebView : WebView
    {
        public CustomWebView()
        {
        }
    }
}
