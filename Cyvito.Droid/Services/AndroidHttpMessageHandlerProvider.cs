/*
 * Supplies the Android platform's AndroidClientHandler as the HttpMessageHandler for the app's
 * shared HTTP code.
 */
using Cyvito.Services;
using System.Net.Http;
using Xamarin.Android.Net;

namespace Cyvito.Droid.Services
{
    public class AndroidHttpMessageHandlerProvider : INativeHttpMessageHandlerProvider
    {
        public HttpMessageHandler Get()
            => new AndroidClientHandler();
    }
}
