/*
 * An HTTP message handler that records every request and its response as a list of HttpLogMessage
 * entries sharing one short id, then stores the list as a JSON string in
 * App.Settings.HttpLogMessages. SendAsync builds a "Request" section (start marker, request line,
 * host, headers, text body, duration, end marker), forwards to the inner handler, then builds a
 * matching "Response" section. The static Log helpers append to the per-call list, and the finally
 * block persists it under a lock even when sending throws. Sensitive header values are masked, and
 * text bodies are cut to a fixed length.
 */
using Cyvito.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Cyvito.Models
{
    /// <summary>
    /// HTTP logging handler class
    /// </summary>
    public class HttpLoggingHandler : DelegatingHandler
    {
        /// <summary>
        /// Body logging keeps at most this many characters, not bytes, of the string read from the
        /// content, then appends "...".
        /// </summary>
        const int ContentBytesLength = 4096;
        /// <summary>
        /// Guards the read, add and write of the settings list, so concurrent calls on this
        /// instance don't interleave between the read and the write.
        /// </summary>
        readonly object _lock = new object();

        /// <summary>
        /// Content-Type is matched by substring, so "application/json; charset=utf-8" counts as
        /// text through "json".
        /// </summary>
        readonly string[] types = new[] { "html", "text", "xml", "json", "txt", "x-www-form-urlencoded" };

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="innerHandler"></param>
        public HttpLoggingHandler(HttpMessageHandler innerHandler = null)
                   : base(innerHandler ?? GetMessageHandler())
        {
        }

        /// <summary>
        /// Message handler Get method
        /// </summary>
        /// <returns></returns>
        private static HttpMessageHandler GetMessageHandler()
        {
            // Used only when no inner handler is passed: Android gets the platform handler from
            // DependencyService, and other platforms get a plain HttpClientHandler.
            if (Device.RuntimePlatform == Device.Android)
            {
                return DependencyService.Get<INativeHttpMessageHandlerProvider>().Get();
            }

            return new HttpClientHandler();
        }

        /// <summary>
        /// SendAsync override
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        protected async override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            List<HttpLogMessage> httpLogList = new List<HttpLogMessage>();

            try
            {
                HttpRequestMessage req = request;
                DateTime end;
                HttpResponseMessage resp;
                // The first eight hex digits of a new Guid, with dashes stripped, are kept, so the
                // request and response entries of one call share the same id.
                string id = Guid.NewGuid().ToString().Replace("-", string.Empty).Replace("+", string.Empty).Substring(0, 8);
                string title = "Request";
                LogStart(id, title, httpLogList);
                // Logs the request line as method, path with query, and scheme/version, for
                // example "GET /api/x?y=1 https/1.1".
                LogMessage(id, title, string.Format("{0} {1} {2}/{3}",
                                                                  req.Method,
                                                                  req.RequestUri.PathAndQuery,
                                                                  req.RequestUri.Scheme,
                                                                  req.Version), httpLogList, 0);
                LogMessage(id, title, "Host: " + req.RequestUri.Scheme + "://" + req.RequestUri.Host, httpLogList, 0);

                foreach (var header in req.Headers)
                {
                    LogMessage(id, title, header.Key + ": " + FormatHeaderValue(header.Key, header.Value), httpLogList, 0);
                }

                if (req.Content != null)
                {
                    foreach (var header in req.Content.Headers)
                    {
                        LogMessage(id, title, header.Key + ": " + string.Join(", ", header.Value), httpLogList, 0);
                    }

                    // The body is read only for StringContent or when a text-like Content-Type is
                    // found; other bodies are logged by their headers alone.
                    if (req.Content is StringContent || IsTextBasedContentType(req.Headers) ||
                                   IsTextBasedContentType(req.Content.Headers))
                    {
                        string result = await req.Content.ReadAsStringAsync();
                        if (result.Length > ContentBytesLength)
                            result = result.Substring(0, ContentBytesLength) + "...";
                        LogMessage(id, title, "Content:", httpLogList, 0);
                        LogMessage(id, title, result ?? "", httpLogList, 0);
                    }
                }

                // This timestamp brackets only the inner send, so the body logging above is
                // excluded from the first duration.
                DateTime start = System.DateTime.Now;
                HttpResponseMessage response;
                try
                {
                    response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    // Runs whether or not the send throws, so the request section always gets its
                    // duration and end marker before an exception propagates.
                    end = System.DateTime.Now;
                    LogMessage(id, title,
                                                string.Format("Duration: {0}", end - start), httpLogList, 0);
                    LogEnd(id, title, httpLogList);
                }
                title = "Response";
                LogStart(id, title, httpLogList);
                resp = response;
                // Only this status-line entry carries the numeric status code; every other entry
                // keeps 0.
                LogMessage(id, title,
                                                string.Format("{0}/{1} {2} {3}",
                                                            req.RequestUri.Scheme.ToUpper(),
                                                            resp.Version,
                                                            (int)resp.StatusCode,
                                                            resp.ReasonPhrase), httpLogList, (int)resp.StatusCode);

                foreach (var header in resp.Headers)
                {
                    LogMessage(id, title, header.Key + ": " + FormatHeaderValue(header.Key, header.Value), httpLogList, 0);
                }

                if (resp.Content != null)
                {
                    foreach (var header in resp.Content.Headers)
                    {
                        LogMessage(id, title, header.Key + ": " + string.Join(", ", header.Value), httpLogList, 0);
                    }

                    if (resp.Content is StringContent || IsTextBasedContentType(resp.Headers) ||
                                  IsTextBasedContentType(resp.Content.Headers))
                    {
                        // Start is reused here to time how long reading the response body takes.
                        start = System.DateTime.Now;
                        string result = await resp.Content.ReadAsStringAsync();
                        if (result.Length > ContentBytesLength)
                            result = result.Substring(0, ContentBytesLength) + "...";
                        end = System.DateTime.Now;

                        LogMessage(id, title, "Content:", httpLogList, 0);
                        LogMessage(id, title, result ?? "", httpLogList, 0);
                        LogMessage(id, title,
                                                    string.Format("Duration: {0}", end - start), httpLogList, 0);
                    }
                }
                LogEnd(id, title, httpLogList);
                return response;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Runs on success and failure alike, so a failed send still stores its request
                // section.
                lock (_lock)
                {
                    var msgLog = JsonConvert.SerializeObject(httpLogList);

                    // The list is read, appended to and written back through the App.Settings
                    // setter, all inside the lock.
                    var httpLogMessages = App.Settings.HttpLogMessages;
                    httpLogMessages.Add(msgLog);

                    App.Settings.HttpLogMessages = httpLogMessages;
                }
            }
        }

        /// <summary>
        /// Check responce is text
        /// </summary>
        /// <param name="headers"></param>
        /// <returns></returns>
        bool IsTextBasedContentType(System.Net.Http.Headers.HttpHeaders headers)
        {
            // A missing Content-Type header means the content is not treated as text.
            if (!headers.TryGetValues("Content-Type", out IEnumerable<string> values))
                return false;
            // Values are joined and lowercased so the substring match ignores case.
            var header = string.Join(" ", values).ToLowerInvariant();

            return types.Any(t => header.Contains(t));
        }

        static string FormatHeaderValue(string name, IEnumerable<string> values)
        {
            // Authorization, Cookie and Set-Cookie values, matched ignoring case, are logged as
            // "***". Only request and response headers go through this; content headers are joined
            // directly.
            if (string.Equals(name, "Authorization", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(name, "Cookie", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(name, "Set-Cookie", StringComparison.OrdinalIgnoreCase))
                return "***";
            return string.Join(", ", values);
        }

        /// <summary>
        /// Adds the start marker of a log section
        /// </summary>
        /// <param name="id"></param>
        /// <param name="title"></param>
        /// <param name="httpLogList"></param>
        private static void LogStart(string id, string title, List<HttpLogMessage> httpLogList)
        {
            httpLogList.Add(new HttpLogMessage()
            {
                Date = DateTime.Now,
                Id = id,
                Title = title,
                Msg = "Start"
            });
        }

        /// <summary>
        /// Adds a log line
        /// </summary>
        /// <param name="id"></param>
        /// <param name="title"></param>
        /// <param name="msg"></param>
        /// <param name="httpLogList"></param>
        /// <param name="statusCode"></param>
        static void LogMessage(string id, string title, string msg, List<HttpLogMessage> httpLogList, int statusCode = 0)
        {
            httpLogList.Add(new HttpLogMessage()
            {
                Date = DateTime.Now,
                Id = id,
                Title = title,
                Msg = msg,
                StatusCode = statusCode
            });
        }

        /// <summary>
        /// Adds the end marker of a log section
        /// </summary>
        /// <param name="id"></param>
        /// <param name="title"></param>
        /// <param name="httpLogList"></param>
        static void LogEnd(string id, string title, List<HttpLogMessage> httpLogList)
        {
            httpLogList.Add(new HttpLogMessage()
            {
                Date = DateTime.Now,
                Id = id,
                Title = title,
                Msg = "End"
            });
        }
    }
}
