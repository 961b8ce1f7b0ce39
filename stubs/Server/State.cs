// Part of the server stand-in (see ServerApp.cs): the in-memory state, its accounts and their
// tokens. A token is the clientId a login returns; the app sends it back in the authToken header.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Cyvito.ApiModel.Roaming;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyvito.Server
{
    public partial class State
    {
        /// <summary>
        /// Fills every member that data.json names.
        /// </summary>
        public State()
        {
            using var data = new StreamReader(typeof(State).Assembly.GetManifestResourceStream("data.json"));
            JsonConvert.PopulateObject(data.ReadToEnd(), this);
        }

        /// <summary>
        /// The server's own address, the client API's base in every login reply.
        /// </summary>
        public string Url { get; set; }

        public List<Account> Accounts { get; } = new List<Account>();

        public Dictionary<string, Session> Sessions { get; } = new Dictionary<string, Session>();

        public TimeSpan TokenLifetime { get; set; } = TimeSpan.FromHours(1);

        /// <summary>
        /// What every login reply holds besides the client's own fields (barcodeFormat, country,
        /// currency, theme...).
        /// </summary>
        public JObject LoginReply { get; set; }

        /// <summary>
        /// Adds a client; null phone and e-mail make an anonymous one.
        /// </summary>
        public Account AddAccount(string phone, string email, string password, int regionId, string appId = null)
        {
            var account = new Account { Id = Accounts.Count + 1, Phone = phone, Email = email, RegionId = regionId, AppId = appId };
            account.SetPassword(password);
            Accounts.Add(account);
            return account;
        }

        /// <summary>
        /// The registered client with this phone number (backend form, e.g. "994501234567") or
        /// e-mail; a closed account is no longer found.
        /// </summary>
        public Account Find(string phoneOrEmail) =>
            string.IsNullOrEmpty(phoneOrEmail) ? null : Accounts.FirstOrDefault(a => !a.Closed && (a.Phone == phoneOrEmail || a.Email == phoneOrEmail));

        /// <summary>
        /// Opens a session with a new token and answers as a login does, with the region's name
        /// in the caller's language.
        /// </summary>
        public CheckLoginAppResponse Login(Account account, string lang = null)
        {
            var token = Guid.NewGuid().ToString("N");
            Sessions[token] = new Session { Account = account, Expires = DateTime.UtcNow + TokenLifetime };
            var reply = LoginReply.ToObject<CheckLoginAppResponse>();
            // An anonymous client gets no client-API session: the app calls that API for
            // registered clients only (ClientApiService.GetService).
            reply.ClientId = account.IsAnonymous ? null : token;
            reply.HomeReg = account.RegionId;
            reply.CurRegionName = RegionsIn(lang).FirstOrDefault(r => r.RgnId == account.RegionId)?.Name;
            // No trailing slash: the app appends "/api/v3/service/GetReceipt/..." to it itself.
            reply.ServiceList = new List<ApiInfo> { new ApiInfo { UrlType = 4, Url = Url.TrimEnd('/') } };
            return reply;
        }

        /// <summary>
        /// The client whose token this is; an unknown or expired one answers 401.
        /// </summary>
        public Account Client(string token)
        {
            if (token != null && Sessions.TryGetValue(token, out var session) && session.Expires > DateTime.UtcNow)
                return session.Account;
            throw new ApiError(401, "SRV_SESSION_TIMEOUT", "The session has ended");
        }

        /// <summary>
        /// Ends every token of the account as if its time had run out.
        /// </summary>
        public void ExpireTokens(Account account)
        {
            foreach (var session in Sessions.Values.Where(s => s.Account == account))
                session.Expires = DateTime.UtcNow;
        }
    }

    public partial class Account
    {
        private byte[] salt;
        private byte[] hash;

        public int Id { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public int RegionId { get; set; }
        public string AppId { get; set; }

        public bool IsAnonymous => Phone == null && Email == null;

        public void SetPassword(string password)
        {
            salt = RandomNumberGenerator.GetBytes(16);
            hash = Hash(password, salt);
        }

        public bool CheckPassword(string password) => hash.SequenceEqual(Hash(password, salt));

        private static byte[] Hash(string password, byte[] salt) =>
            Rfc2898DeriveBytes.Pbkdf2(password ?? "", salt, 10000, HashAlgorithmName.SHA256, 32);
    }

    public class Session
    {
        public Account Account { get; set; }
        public DateTime Expires { get; set; }
    }
}
