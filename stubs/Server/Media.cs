// Part of the server stand-in (see ServerApp.cs): the client's cards ("mediums"), among them the
// phone's virtual card (type 10), whose smart token the server issues: 4 header bytes, 2 bytes
// for the CRC the app writes, 16 random bytes and the medium id (4 bytes, big-endian). The
// medium's MediumSid is the SHA-256 of token bytes 6..21, which is what the app checks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Cyvito.ApiModel.Client;
using Microsoft.AspNetCore.Builder;

namespace Cyvito.Server
{
    public partial class State
    {
        public List<MediumType> MediumTypes { get; } = new List<MediumType>();

        /// <summary>
        /// Issues a new smart token on the virtual card given (a new one when null) and answers
        /// it in base64.
        /// </summary>
        public string IssueToken(Account account, Medium card, string userName)
        {
            if (card == null)
            {
                card = new Medium { Id = NewId(), TypeId = 10, Name = MediumTypes.FirstOrDefault(t => t.Id == 10)?.Name, UserName = userName };
                account.Mediums.Add(card);
            }
            var token = new byte[26];
            new byte[] { 0x43, 0x59, 1, 3 }.CopyTo(token, 0);
            RandomNumberGenerator.Fill(token.AsSpan(6, 16));
            BitConverter.GetBytes(card.Id).Reverse().ToArray().CopyTo(token, 22);
            card.MediumSid = SHA256.HashData(token.AsSpan(6, 16));
            return Convert.ToBase64String(token);
        }
    }

    public partial class Account
    {
        public List<Medium> Mediums { get; } = new List<Medium>();
    }

    public static class MediaRoutes
    {
        public static void Map(WebApplication web, State s)
        {
            web.MapGet("/api/v3/service/listidtype", ServerApp.Reply(s, c => s.MediumTypes));
            web.MapGet("/api/v3/service/id", ServerApp.Reply(s, c => s.Client(c.Token).Mediums));
            web.MapPost("/api/v3/service/SetStokenNew", ServerApp.Reply(s, c =>
                new SetStokenNewResponse { Barcode = s.IssueToken(s.Client(c.Token), null, c.Body<SetStokenNewRequest>().UserName) }));
            // The virtual card whose token this was keeps its id (and its tickets); an unknown one
            // gets a new card.
            web.MapPost("/api/v3/service/SetStokenReplace", ServerApp.Reply(s, c =>
            {
                var account = s.Client(c.Token);
                var sid = c.Body<SetStokenReplaceRequest>().MediumSid ?? Array.Empty<byte>();
                var card = account.Mediums.FirstOrDefault(m => m.TypeId == 10 && m.MediumSid != null && m.MediumSid.SequenceEqual(sid));
                return new SetStokenNewResponse { Barcode = s.IssueToken(account, card, null) };
            }));
        }
    }
}
