// Stand-in for the WebView renderer of Xamarin.Forms.Platform.Android: it draws nothing and runs
// no script; it only navigates. When a WebView on a page on screen gets a URL source, it raises
// Navigating for each URL (a handler may cancel), fetches it over HTTP following the server's
// redirects one by one, and raises Navigated for each.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    static class WebViewRenderer
    {
        static readonly HttpClient http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        static readonly ConditionalWeakTable<WebView, string> loaded = new ConditionalWeakTable<WebView, string>();

        // Called after each step of the main-thread loop with the pages on screen.
        public static void Update(IEnumerable<Page> pages, Looper looper)
        {
            foreach (var page in pages)
                foreach (var webView in WebViews(page))
                {
                    var url = (webView.Source as UrlWebViewSource)?.Url;
                    if (string.IsNullOrEmpty(url) || (loaded.TryGetValue(webView, out var last) && last == url))
                        continue;
                    loaded.AddOrUpdate(webView, url);
                    looper.Post(() => _ = Load(webView, url));
                }
        }

        static async Task Load(WebView webView, string url)
        {
            IWebViewController controller = webView;
            while (url != null)
            {
                var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, webView.Source, url);
                controller.SendNavigating(navigating);
                if (navigating.Cancel)
                    return;
                Console.WriteLine($"webview: {url}");
                string next = null;
                var result = WebNavigationResult.Success;
                try
                {
                    using var response = await http.GetAsync(url);
                    if ((int)response.StatusCode >= 300 && (int)response.StatusCode < 400 && response.Headers.Location != null)
                        next = new Uri(new Uri(url), response.Headers.Location).ToString();
                    else if (!response.IsSuccessStatusCode)
                        result = WebNavigationResult.Failure;
                }
                catch (HttpRequestException)
                {
                    result = WebNavigationResult.Failure;
                }
                controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, webView.Source, url, result));
                url = next;
            }
        }

        static IEnumerable<WebView> WebViews(Element element)
        {
            if (element is WebView webView)
                yield return webView;
            foreach (var child in ((IElementController)element).LogicalChildren)
                foreach (var w in WebViews(child))
                    yield return w;
        }
    }
}
