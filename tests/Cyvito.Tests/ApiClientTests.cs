/*
 * Checks the API client's wire format against a local HttpListener, and its query formatter on its
 * own. The first test points every API URL at the listener, makes one call per API, then compares
 * each recorded method, path with query, authToken header and JSON body. The second test formats
 * under a German culture to show that the output does not depend on the thread's culture.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Cyvito.ApiClient;
using Cyvito.ApiModel.Client;
using Cyvito.ApiModel.Roaming;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Cyvito.Tests
{
    public class ApiClientTests
    {
        /// <summary>
        /// One recorded request; AuthToken is null when the request carried no authToken header.
        /// </summary>
        record Seen(string Method, string Url, string AuthToken, string Body);

        [Fact]
        public async Task EachApiSendsWhatTheServerExpects()
        {
            var port = FreePort();
            var url = $"http://127.0.0.1:{port}/";
            var seen = new List<Seen>();
            using var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            // The server loop runs on a background task that the test never awaits, and it stops
            // once the listener is disposed at the end of the test.
            _ = Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    var ctx = await listener.GetContextAsync();
                    var body = await new StreamReader(ctx.Request.InputStream).ReadToEndAsync();
                    // The handler runs on a different thread from the test, hence the lock. Each
                    // request is logged before its reply goes out, so by the time a client call
                    // returns, its request is already in seen.
                    lock (seen) seen.Add(new Seen(ctx.Request.HttpMethod, ctx.Request.RawUrl, ctx.Request.Headers["authToken"], body));
                    // CheckVersion gets the plain text ok, which is asserted below; every other
                    // call gets a small JSON object.
                    var reply = System.Text.Encoding.UTF8.GetBytes(ctx.Request.RawUrl.StartsWith("/api/CheckVersion") ? "ok" : "{\"discount\":1}");
                    ctx.Response.ContentType = "application/json";
                    await ctx.Response.OutputStream.WriteAsync(reply);
                    ctx.Response.Close();
                }
            });

            // As App.ApiClient builds it: the roaming URL and one handler, then the other URLs.
            using var client = new CyvitoApiClient(url, new HttpClientHandler()) { VersionApiUrl = url, RegionApiUrl = url, ClientApiUrl = url };

            // The calls run one after another, so seen[0] to seen[3] below are in this order.
            await client.RoamingApi.AddClientAppPhone("en", new AddClientAppRequest { Phone = "994501234567", RegionId = 3, Password = "pw" });
            await client.ClientApi.GetCouponDiscount("CPN 1", 12.5m, "b7", "en", "token-1");
            Assert.Equal("ok", await client.VersionApi.CheckVersion("android", "1.2.3"));
            await client.RegionApi.ChangeRegion(5, "en", "uid-1");

            Assert.Equal(4, seen.Count);
            Assert.Equal(("POST", "/api/Roaming/addClientAppPhone?lang=en"), (seen[0].Method, seen[0].Url));
            var body = JObject.Parse(seen[0].Body);
            // The body must hold exactly these names in this order; RegionId goes out as regId.
            Assert.Equal(new[] { "phone", "regId", "password" }, body.Properties().Select(p => p.Name));
            // The space in the coupon number goes out as %20, 12.5 is written with a dot, and the
            // token travels in the authToken header.
            Assert.Equal(("GET", "/api/v3/service/GetCouponDiscount?cpnNo=CPN%201&sum=12.5&basketExtId=b7&lang=en", "token-1"), (seen[1].Method, seen[1].Url, seen[1].AuthToken));
            Assert.Equal(("GET", "/api/CheckVersion/android/1.2.3"), (seen[2].Method, seen[2].Url));
            Assert.Equal(("POST", "/api/ChangeRegion?regionId=5&lang=en&uid=uid-1", null), (seen[3].Method, seen[3].Url, seen[3].AuthToken));
        }

        [Fact]
        public void QueryValuesAreFlattenedInvariantAndWithoutNulls()
        {
            // Under de-DE, 1.5 would print as 1,5, so this culture shows that the formatter
            // ignores the thread culture; finally restores the old culture.
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var formatter = new ApiUrlParameterFormatter();
                // Nested members become Filter[Code] and Filter[Sum], bracket-encoded. The enum is
                // written as its number 3, the null Name is left out, and the array becomes one
                // Ids value joined by an encoded separator.
                var query = formatter.Format(new { Filter = new { Code = IdentType.phone, Sum = 1.5m, Name = (string)null }, Ids = new[] { 1, 2 } }, null, null);
                Assert.Equal("Filter%5BCode%5D=3&Filter%5BSum%5D=1.5&Ids=1%3C%7Breplace%7D%3E2", query);
                Assert.Equal("2.25", formatter.Format(2.25m, null, typeof(decimal)));
                Assert.Null(formatter.Format(null, null, typeof(string)));
            }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
        }

        static int FreePort()
        {
            // Port 0 makes the OS pick a free port; it is released at once so that HttpListener
            // can bind it.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
