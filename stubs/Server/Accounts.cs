// Part of the server stand-in (see ServerApp.cs): registration by phone or e-mail with a one-time
// code, password login, password recovery, logout and the push device. Codes go out through the
// SMS/e-mail gateway stand-in, Messages, which keeps every message so a test can read the code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Cyvito.ApiModel.Client;
using Cyvito.ApiModel.Roaming;
using Microsoft.AspNetCore.Builder;

namespace Cyvito.Server
{
    public partial class State
    {
        /// <summary>
        /// The gateway's outbox, oldest first.
        /// </summary>
        public List<SentMessage> Messages { get; } = new List<SentMessage>();

        /// <summary>
        /// Registrations and password changes waiting for their code.
        /// </summary>
        public List<PendingCode> Pending { get; } = new List<PendingCode>();

        public TimeSpan CodeLifetime { get; set; } = TimeSpan.FromMinutes(10);

        /// <summary>
        /// Push registrations by installation id.
        /// </summary>
        public Dictionary<string, DeviceIdExtRequest> Devices { get; } = new Dictionary<string, DeviceIdExtRequest>();

        /// <summary>
        /// Keeps the registration until the code sent to its phone (or e-mail) comes back.
        /// </summary>
        public void Register(AddClientAppRequest request, bool byEmail)
        {
            var to = byEmail ? request.Email : request.Phone;
            if (string.IsNullOrEmpty(to))
                throw new ApiError(400, byEmail ? "ERR_EMAIL" : "ERR_MOBILE_NUMBER", byEmail ? "An e-mail is required" : "A phone number is required");
            if (string.IsNullOrEmpty(request.Password))
                throw new ApiError(400, "ERR_BAD_PARAMS", "A password is required");
            if (Find(to) != null)
                throw new ApiError(400, byEmail ? "ERR_EMAIL" : "ERR_DOUBLE_PHONE", "This account is already registered");
            SendCode(to, new PendingCode { Registration = request });
        }

        public CheckLoginAppResponse FinishRegistration(string to, string code)
        {
            var request = TakeCode(p => p.Registration != null && p.To == to, code).Registration;
            var account = AddAccount(request.Phone, request.Email, request.Password, request.RegionId, request.AppId);
            account.Name = request.Name;
            account.Surname = request.Surname;
            return Login(account);
        }

        public CheckLoginAppResponse LoginWithPassword(string phoneOrEmail, string password, string lang = null)
        {
            var account = Find(phoneOrEmail);
            if (account == null || !account.CheckPassword(password))
                throw new ApiError(400, "ERR_LOGIN", "Wrong login or password");
            return Login(account, lang);
        }

        /// <summary>
        /// Keeps the new password until the code sent to the account comes back.
        /// </summary>
        public void Recover(string phoneOrEmail, string newPassword)
        {
            if (Find(phoneOrEmail) == null)
                throw new ApiError(400, "SRV_PHONE_NOT_FOUND", "No account with this phone number or e-mail");
            if (string.IsNullOrEmpty(newPassword))
                throw new ApiError(400, "ERR_BAD_PARAMS", "A password is required");
            SendCode(phoneOrEmail, new PendingCode { NewPassword = newPassword });
        }

        /// <summary>
        /// Only the code comes back, so it alone finds the password change.
        /// </summary>
        public void SetPassword(string code)
        {
            var pending = TakeCode(p => p.NewPassword != null, code);
            Find(pending.To).SetPassword(pending.NewPassword);
        }

        /// <summary>
        /// A new code replaces any earlier one for the same address.
        /// </summary>
        private void SendCode(string to, PendingCode pending)
        {
            Pending.RemoveAll(p => p.To == to);
            do pending.Code = RandomNumberGenerator.GetInt32(1000000).ToString("D6");
            while (Pending.Any(p => p.Code == pending.Code));
            pending.To = to;
            pending.Expires = DateTime.UtcNow + CodeLifetime;
            Pending.Add(pending);
            Messages.Add(new SentMessage(to, pending.Code, "Cyvito code: " + pending.Code));
        }

        private PendingCode TakeCode(Func<PendingCode, bool> match, string code)
        {
            var pending = Pending.FirstOrDefault(p => match(p) && p.Code == code)
                ?? throw new ApiError(400, "SRV_INCORRECT_CODE", "Wrong code");
            Pending.Remove(pending);
            if (pending.Expires < DateTime.UtcNow)
                throw new ApiError(400, "SRV_LINK_EXPIRED", "The code has expired");
            return pending;
        }
    }

    /// <summary>
    /// One SMS (To is a phone number) or e-mail the gateway sent.
    /// </summary>
    public record SentMessage(string To, string Code, string Text);

    public class PendingCode
    {
        public string To { get; set; }
        public string Code { get; set; }
        public DateTime Expires { get; set; }
        public AddClientAppRequest Registration { get; set; }
        public string NewPassword { get; set; }
    }

    public static class AccountRoutes
    {
        public static void Map(WebApplication web, State s)
        {
            web.MapGet("/api/Roaming/checkreg", ServerApp.Reply(s, c => Registered(s, c.Query("phoneNumber"))));
            web.MapGet("/api/Roaming/checkregemail", ServerApp.Reply(s, c => Registered(s, c.Query("email"))));
            web.MapPost("/api/Roaming/addClientAppPhone", ServerApp.Reply(s, c =>
            {
                s.Register(c.Body<AddClientAppRequest>(), false);
                return null;
            }));
            web.MapPost("/api/Roaming/addClientAppEmail", ServerApp.Reply(s, c =>
            {
                s.Register(c.Body<AddClientAppRequest>(), true);
                return null;
            }));
            web.MapPost("/api/Roaming/finregClientAppPhone", ServerApp.Reply(s, c =>
            {
                var request = c.Body<FinregClientAppPhoneRequest>();
                return s.FinishRegistration(request.Phone, request.Code);
            }));
            web.MapPost("/api/Roaming/finregClientAppEmail", ServerApp.Reply(s, c =>
            {
                var request = c.Body<FinregClientAppEmailRequest>();
                return s.FinishRegistration(request.Email, request.Code);
            }));
            web.MapPost("/api/Roaming/CheckLoginAppPhone", ServerApp.Reply(s, c =>
            {
                var request = c.Body<CheckLoginAppPhoneRequest>();
                return s.LoginWithPassword(request.Mobnum, request.Password, c.Query("lang"));
            }));
            web.MapPost("/api/Roaming/CheckLoginAppEmail", ServerApp.Reply(s, c =>
            {
                var request = c.Body<CheckLoginAppEmailRequest>();
                return s.LoginWithPassword(request.Email, request.Password, c.Query("lang"));
            }));
            web.MapPost("/api/Roaming/forgotpwd", ServerApp.Reply(s, c =>
            {
                var request = c.Body<ForgotPasswordRequest>();
                s.Recover(request.PhoneNumber, request.Password);
                return null;
            }));
            web.MapPost("/api/Roaming/forgotpwdEmail", ServerApp.Reply(s, c =>
            {
                var request = c.Body<ForgotPasswordByEmailRequest>();
                s.Recover(request.Email, request.Password);
                return null;
            }));
            foreach (var path in new[] { "/api/Roaming/setpassword", "/api/Roaming/setpasswordEmail" })
                web.MapPost(path, ServerApp.Reply(s, c =>
                {
                    s.SetPassword(c.Body<SetPasswordRequest>().SMSCode);
                    return null;
                }));

            web.MapPost("/api/v3/service/logout", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                s.Sessions.Remove(c.Token);
                return null;
            }));
            web.MapPost("/api/v3/service/deviceid", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                var request = c.Body<DeviceIdExtRequest>();
                s.Devices[request.InstallationId ?? ""] = request;
                return null;
            }));
        }

        private static CheckRegistrationResponse Registered(State s, string phoneOrEmail) =>
            new CheckRegistrationResponse { CheckResult = s.Find(phoneOrEmail) != null ? 1 : 0 };
    }
}
