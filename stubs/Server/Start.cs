// Part of the server stand-in (see ServerApp.cs): what the app asks for at start (settings,
// anonymous login, app data version) and the reference lists its forms show.
using System.Collections.Generic;
using System.Linq;
using Cyvito.ApiModel.Client;
using Cyvito.ApiModel.Roaming;
using Microsoft.AspNetCore.Builder;

namespace Cyvito.Server
{
    public partial class State
    {
        public List<Region> Regions { get; } = new List<Region>();
        public List<Language> Languages { get; } = new List<Language>();
        public List<Country> Countries { get; } = new List<Country>();

        /// <summary>
        /// Roaming settings by name, e.g. CLIENT_LOGIN_ID = phone, email or both.
        /// </summary>
        public Dictionary<string, string> RoamingSettings { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Client settings by name; GetSettingsParam reads them too (MapUrl).
        /// </summary>
        public Dictionary<string, string> ClientSettings { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Link routes by name (publicofferurl, privacypolicyurl...) and the address each answers.
        /// </summary>
        public Dictionary<string, string> Links { get; } = new Dictionary<string, string>();

        public string ApVersion { get; set; }
        public List<ApDataGetResponse> ApData { get; } = new List<ApDataGetResponse>();
    }

    public static class StartRoutes
    {
        public static void Map(WebApplication web, State s)
        {
            web.MapGet("/api/Roaming/ListSettings", ServerApp.Reply(s, c => Settings(s.RoamingSettings)));
            web.MapGet("/api/Roaming/countrycode", ServerApp.Reply(s, c => s.Countries));
            web.MapGet("/api/Roaming/ListRegion", ServerApp.Reply(s, c => s.RegionsIn(c.Query("lang"))));
            web.MapGet("/api/Roaming/listlanguages", ServerApp.Reply(s, c => s.Languages));
            foreach (var name in s.Links.Keys)
                web.MapGet("/api/Roaming/" + name, ServerApp.Reply(s, c => s.Links[name]));

            // Anonymous login: one client per installation, in the region asked for (else the first).
            web.MapPost("/api/Roaming/checkloginapp", ServerApp.Reply(s, c =>
            {
                var request = c.Body<CheckLoginAppRequest>();
                var account = s.Accounts.FirstOrDefault(a => a.IsAnonymous && a.AppId == request.AppId)
                    ?? s.AddAccount(null, null, null, (s.Regions.FirstOrDefault(r => r.RgnId == request.RegId) ?? s.Regions[0]).RgnId, request.AppId);
                return s.Login(account);
            }));

            web.MapGet("/api/v3/service/ListSettings", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                return Settings(s.ClientSettings);
            }));
            web.MapGet("/api/v3/service/GetSettingsParam", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                return s.ClientSettings.TryGetValue(c.Query("paramName") ?? "", out var value) ? value
                    : throw new ApiError(400, "ERR_BAD_PARAMS", "Unknown setting " + c.Query("paramName"));
            }));
            web.MapGet("/api/v3/service/ApVersionGet", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                return new ApVersionGetResponse { Id = s.ApVersion };
            }));
            web.MapGet("/api/v3/service/ApDataGet", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                return s.ApData;
            }));
        }

        private static List<ListSettingsResponse> Settings(Dictionary<string, string> settings) =>
            settings.Select(x => new ListSettingsResponse { Name = x.Key, Value = x.Value }).ToList();
    }
}
