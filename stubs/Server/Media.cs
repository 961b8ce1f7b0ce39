// Part of the server stand-in (see ServerApp.cs): the client's cards ("mediums") and concessions.
// A card added by number must fit its type's masks ('0' a digit, '9' an optional digit, any other
// character a letter or digit; spaces are ignored) and, where the type asks for one, carry the
// check code the issuer printed on it (CheckCodes). The phone's virtual card (type 10) holds a
// smart token the server issues: 4 header bytes, 2 bytes for the CRC the app writes, 16 random
// bytes and the medium id (4 bytes, big-endian). The medium's MediumSid is the SHA-256 of token
// bytes 6..21, which is what the app checks.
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
        /// The types a client may add itself (GetMediumTypesToAdd); 998 comes through AddIdByUid.
        /// </summary>
        public List<int> MediumTypesToAdd { get; } = new List<int>();

        /// <summary>
        /// The check code printed on each issued card, by series and number without spaces.
        /// </summary>
        public Dictionary<string, string> CheckCodes { get; } = new Dictionary<string, string>();

        public List<Priv> Privileges { get; } = new List<Priv>();

        /// <summary>
        /// The documents each concession accepts; one with none needs no document.
        /// </summary>
        public List<ListPrivDoctypesResponse> PrivDoctypes { get; } = new List<ListPrivDoctypesResponse>();

        public Medium AddCard(Account account, AddIdRequest request)
        {
            var type = MediumTypes.FirstOrDefault(x => x.Id == request.MediumType && MediumTypesToAdd.Contains(x.Id))
                ?? throw new ApiError(400, "ERR_BAD_PARAMS", "Cards of this type can't be added");
            string number = Plain(request.Number), series = type.ViewType == ViewType.SeriesNumber ? Plain(request.Series) : "";
            if (!Fits(number, type.Mask) || !Fits(series, type.MaskSeries))
                throw new ApiError(400, "ERR_MEDIUM_NUMBER", "The number doesn't fit this card type");
            if (type.ViewType == ViewType.NumberExpire && !(request.ExpiryDate?.AddMonths(1) > DateTime.Today))
                throw new ApiError(400, "ERR_MEDIUM_DATE", "The card has expired");
            if (type.UseCheckCode == 1 && !(CheckCodes.TryGetValue(series + number, out var code) && code == request.CheckCode))
                throw new ApiError(400, "ERR_CHECK_CODE", "The check code is wrong");
            return Add(account, new Medium { TypeId = type.Id, DisplayNumber = (series + " " + number).Trim(), Name = request.Name, ValidTo = request.ExpiryDate }, request.Dependant);
        }

        public Medium AddCardByUid(Account account, AddIdByUidRequest request)
        {
            var uid = Plain(request.MediumUidHex).ToUpperInvariant();
            if (uid.Length == 0 || uid.Length % 2 == 1 || !uid.All(Uri.IsHexDigit) || string.IsNullOrWhiteSpace(request.MediumName))
                throw new ApiError(400, "ERR_MEDIUM_NUMBER", "A card name and its UID in hex are required");
            return Add(account, new Medium { TypeId = MediumType.MEDIUM_BRELOK, DisplayNumber = uid, Name = request.MediumName }, request.Dependant);
        }

        /// <summary>
        /// A card for a dependant may have its own concession.
        /// </summary>
        private Medium Add(Account account, Medium card, int dependant)
        {
            if (account.Mediums.Any(x => x.TypeId == card.TypeId && x.DisplayNumber == card.DisplayNumber))
                throw new ApiError(400, "ERR_DOUBLE_MEDIUM", "This card is already added");
            card.Id = NewId();
            card.Dependant = dependant;
            card.PrivChange = dependant;
            account.Mediums.Add(card);
            return card;
        }

        /// <summary>
        /// Checks a concession (0 is none) with its document: a concession that accepts documents
        /// needs one of them, with a number and a date still to come.
        /// </summary>
        public Priv CheckPriv(int privId, int? docType, string docNum, DateTime? validTo)
        {
            var priv = privId == 0 ? NoPriv : Privileges.FirstOrDefault(x => x.Priv_id == privId) ?? throw new ApiError(400, "ERR_BAD_PARAMS", "No such concession");
            var docs = PrivDoctypes.Where(x => x.PrivId == privId).ToList();
            if (docs.Count > 0 && (!docs.Any(x => x.DocType == docType) || string.IsNullOrEmpty(docNum) || !(validTo > DateTime.Today)))
                throw new ApiError(400, "ERR_PRIV_DOC", "This concession needs one of its documents, with a number and a date to come");
            return priv;
        }

        public static readonly Priv NoPriv = new Priv { Priv_id = 0, Priv_name = "No concession" };

        private static string Plain(string text) => (text ?? "").Replace(" ", "");

        private static bool Fits(string text, string mask)
        {
            var i = 0;
            foreach (var m in Plain(mask))
            {
                if (i < text.Length && (m == '0' || m == '9' ? char.IsDigit(text[i]) : char.IsLetterOrDigit(text[i])))
                    i++;
                else if (m != '9')
                    return false;
            }
            return i == text.Length;
        }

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

        /// <summary>
        /// The client's own concession and its document (PersData).
        /// </summary>
        public int? PrivCateg { get; set; }
        public int? DocType { get; set; }
        public string DocNum { get; set; }
        public string DocSer { get; set; }
        public DateTime? DocValidTo { get; set; }
        public string SocCardNum { get; set; }

        /// <summary>
        /// 1 when the client may ask for a concession (ConsessionPage shows the button).
        /// </summary>
        public int PhotoChange { get; set; } = 1;
    }

    public static class MediaRoutes
    {
        public static void Map(WebApplication web, State s)
        {
            web.MapGet("/api/v3/service/listidtype", ServerApp.Reply(s, c => s.MediumTypes));
            web.MapGet("/api/v3/service/listidtypetoadd", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                return s.MediumTypesToAdd.Select(x => new GetMediumTypesToAddResult { Medium_type = x }).ToList();
            }));
            web.MapPost("/api/v3/service/addid", ServerApp.Reply(s, c =>
                new AddIdResponse { MediumId = s.AddCard(s.Client(c.Token), c.Body<AddIdRequest>()).Id }));
            web.MapPost("/api/v3/service/addidbyuid", ServerApp.Reply(s, c =>
                new AddIdByUidResponse { MediumId = s.AddCardByUid(s.Client(c.Token), c.Body<AddIdByUidRequest>()).Id }));
            // Its tickets stay with the client, on no card.
            web.MapDelete("/api/v3/service/removeid/{mediumId}", ServerApp.Reply(s, c =>
            {
                var account = s.Client(c.Token);
                account.Mediums.Remove(Card(account, c.Int("mediumId")));
                foreach (var ticket in account.Tickets.Where(x => x.MediumId == c.Int("mediumId")))
                    ticket.MediumId = null;
                return null;
            }));
            web.MapPost("/api/v3/service/SetMediumName", ServerApp.Reply(s, c =>
            {
                var request = c.Body<SetMediumNameRequest>();
                if (string.IsNullOrWhiteSpace(request.Name))
                    throw new ApiError(400, "ERR_BAD_PARAMS", "A name is required");
                Card(s.Client(c.Token), request.MediumId).Name = request.Name;
                return null;
            }));

            web.MapGet("/api/v3/service/listprivcateg", ServerApp.Reply(s, c => s.Privileges));
            // The first entry is "no concession" (0), for the client (mediumId 0) or one of its cards.
            web.MapGet("/api/v3/service/privileges", ServerApp.Reply(s, c =>
            {
                var account = s.Client(c.Token);
                if (c.Int("mediumId") != 0)
                    Card(account, c.Int("mediumId"));
                return s.Privileges.Prepend(State.NoPriv).ToList();
            }));
            web.MapGet("/api/v3/service/ListPrivDoctypes", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                return s.PrivDoctypes.Where(x => x.PrivId == c.Int("privId")).ToList();
            }));
            web.MapPost("/api/v3/service/SetIdPriv", ServerApp.Reply(s, c =>
            {
                var request = c.Body<SetIdPrivRequest>();
                var card = Card(s.Client(c.Token), request.MediumId);
                if (card.PrivChange != 1)
                    throw new ApiError(400, "ERR_BAD_PARAMS", "This card's concession can't be changed");
                var priv = s.CheckPriv(request.PrivId, request.DocType, request.DocNum, request.ValidTo);
                card.PrivilegeId = priv.Priv_id;
                card.PrivilegeName = priv.Priv_id == 0 ? null : priv.Priv_name;
                (card.DocType, card.DocNum, card.DocSer, card.ValidTo) = (request.DocType, request.DocNum, request.DocSer, request.ValidTo);
                return null;
            }));
            web.MapPost("/api/v3/service/SetClientPriv", ServerApp.Reply(s, c =>
            {
                var account = s.Client(c.Token);
                var request = c.Body<SetClientPrivRequest>();
                account.PrivCateg = s.CheckPriv(request.PrivId, request.DocType, request.DocNum, request.ValidTo).Priv_id;
                (account.DocType, account.DocNum, account.DocSer, account.DocValidTo) = (request.DocType, request.DocNum, request.DocSer, request.ValidTo);
                return null;
            }));
            web.MapGet("/api/v3/service/persdata", ServerApp.Reply(s, c =>
            {
                var a = s.Client(c.Token);
                return new PersDataResponse
                {
                    Phone = a.Phone, Email = a.Email, Name = a.Name, Surname = a.Surname, RegionId = a.RegionId, SocCardNum = a.SocCardNum,
                    PrivCateg = a.PrivCateg, DocType = a.DocType, DocNum = a.DocNum, DocSer = a.DocSer, DocValidTo = a.DocValidTo, PhotoChange = a.PhotoChange
                };
            }));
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

        private static Medium Card(Account account, int id) =>
            account.Mediums.FirstOrDefault(x => x.Id == id) ?? throw new ApiError(400, "ERR_BAD_PARAMS", "No such card");
    }
}
