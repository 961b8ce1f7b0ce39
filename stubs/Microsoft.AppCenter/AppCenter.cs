// Stands in for the packages Microsoft.AppCenter, .Analytics and .Crashes (a reporting service):
// what the app reports is written to the console.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>
        /// The secret is ignored here, while AppCenter uses it to tie the reports to the app.
        /// </summary>
        public static void Start(string appSecret, params Type[] services) =>
            Console.WriteLine($"AppCenter: start {string.Join(", ", services.Select(s => s.Name))}");

        internal static string Format(IDictionary<string, string> properties) =>
            properties == null ? "" : string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}"));
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) =>
            Console.WriteLine($"AppCenter: event {name} {AppCenter.Format(properties)}");
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null) =>
            Console.WriteLine($"AppCenter: error {exception} {AppCenter.Format(properties)}");
    }
}
