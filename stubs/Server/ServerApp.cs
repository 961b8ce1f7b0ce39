// Stand-in for the app's servers: the roaming, client, version and region APIs on one local
// ASP.NET Core server (http://127.0.0.1:port), with in-memory State seeded from data.json.
// Each area file (Start.cs, Accounts.cs, ...) holds its part of State and a static class whose
// Map(WebApplication, State) adds its routes; Start finds and runs every such Map.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Cyvito.Server
{
    public class ServerApp : IDisposable
    {
        private readonly WebApplication web;

        private ServerApp(WebApplication web, State state)
        {
            this.web = web;
            State = state;
            Url = web.Urls.First().TrimEnd('/') + "/";
            state.Url = Url;
        }

        /// <summary>
        /// Base address of every API here, ending with "/".
        /// </summary>
        public string Url { get; }

        public State State { get; }

        /// <summary>
        /// Binds http://127.0.0.1:port; port 0 picks a free one.
        /// </summary>
        public static ServerApp Start(int port)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            builder.Logging.ClearProviders();
            var web = builder.Build();
            var state = new State();
            foreach (var map in typeof(ServerApp).Assembly.GetTypes()
                .Select(t => t.GetMethod("Map", new[] { typeof(WebApplication), typeof(State) }))
                .Where(m => m != null && m.IsStatic))
                map.Invoke(null, new object[] { web, state });
            web.StartAsync().GetAwaiter().GetResult();
            return new ServerApp(web, state);
        }

        /// <summary>
        /// Blocks until the host is told to stop (Ctrl+C).
        /// </summary>
        public void WaitForShutdown() => web.WaitForShutdown();

        public void Dispose()
        {
            web.StopAsync().GetAwaiter().GetResult();
            web.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Runs a handler under the state's lock and writes what it returns as JSON (nothing for
        /// null). An ApiError becomes the error reply the app reads: its status with errorCode,
        /// errorUserMessage and errorDeveloperMessage.
        /// </summary>
        public static RequestDelegate Reply(State state, Func<Call, object> handler) => async http =>
        {
            var call = new Call(http, await new StreamReader(http.Request.Body).ReadToEndAsync());
            object reply;
            lock (state)
            {
                try
                {
                    reply = handler(call);
                }
                catch (ApiError e)
                {
                    http.Response.StatusCode = e.Status;
                    reply = new Dictionary<string, string> { ["errorCode"] = e.Code, ["errorUserMessage"] = e.Message, ["errorDeveloperMessage"] = e.Message };
                }
            }
            if (reply != null)
            {
                http.Response.ContentType = "application/json";
                await http.Response.WriteAsync(JsonConvert.SerializeObject(reply));
            }
        };
    }

    /// <summary>
    /// One request as a handler sees it.
    /// </summary>
    public class Call
    {
        private readonly string body;

        public Call(HttpContext http, string body)
        {
            Http = http;
            this.body = body;
        }

        public HttpContext Http { get; }

        public string Token => Http.Request.Headers["authToken"];

        public string Query(string name) => Http.Request.Query[name];

        /// <summary>
        /// A whole-number query or route value; a missing or malformed one is a refused request.
        /// </summary>
        public int Int(string name) =>
            int.TryParse(Query(name) ?? Http.Request.RouteValues[name]?.ToString(), out var value) ? value
                : throw new ApiError(400, "ERR_BAD_PARAMS", "A number is expected for " + name);

        public T Body<T>() => JsonConvert.DeserializeObject<T>(body) ?? throw new ApiError(400, "ERR_BAD_PARAMS", "The request has no body");
    }

    /// <summary>
    /// An error reply: 401 (reason phrase "Unauthorized") for an unknown or expired token, 400 for
    /// a refused request.
    /// </summary>
    public class ApiError : Exception
    {
        public ApiError(int status, string code, string message) : base(message)
        {
            Status = status;
            Code = code;
        }

        public int Status { get; }

        public string Code { get; }
    }
}
