/*
 * Wraps the roaming API for account flows: registration checks, sign-up, confirmation by code,
 * login, password reset, plus settings, reference lists and document links. Methods build a
 * request from their arguments, normalise phone numbers through the phone helper, mostly pass the
 * current language, and then await the API. Logins, settings, lists and links go through the cache
 * service with the instant or default expiry. Sign-up, confirmation and password calls are not
 * cached. ListSettings writes server settings into shared App and App.Auth state that other code
 * reads.
 */
using Cyvito.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyvito.Services.Api
{
    public class RoamingApiService : BaseApiService
    {
        /// <summary>
        /// An expression-bodied property, so App.ApiClient is read again on every access and a
        /// replaced client is used on the next call.
        /// </summary>
        private Cyvito.ApiClient.Abstract.IRoamingApi api => App.ApiClient.RoamingApi;

        public async System.Threading.Tasks.Task<bool> CheckRegistration(string code, string phone)
        {
            var response = await api.CheckRegistration(App.Lang, Helpers.PhoneHelper.PhoneNumberForBackend(code, phone));
            // Any non-zero CheckResult yields true, not just 1; only zero yields false.
            return response.CheckResult != 0;
        }

        public async System.Threading.Tasks.Task<bool> CheckRegistrationByEmail(string email)
        {
            var response = await api.CheckRegistrationByEmail(App.Lang, email);
            return response.CheckResult != 0;
        }
        
        public async System.Threading.Tasks.Task AddClientAppPhone(string code, string phone, string password, int regionId, string email, string name, string surname)
        {
            await api.AddClientAppPhone(App.Lang, new ApiModel.Roaming.AddClientAppRequest
            {
                Phone = Helpers.PhoneHelper.PhoneNumberForBackend(code, phone),
                Password = password,
                RegionId = regionId,
                Email = email,
                Name = name,
                Surname = surname,
                AppId = App.Settings.InstallId
            });
        }

        /// <summary>
        /// Builds the same request as AddClientAppPhone, including the normalised phone and install
        /// id, and differs only in the endpoint called.
        /// </summary>
        public async System.Threading.Tasks.Task AddClientAppEmail(string code, string phone, string password, int regionId, string email, string name, string surname)
        {
            await api.AddClientAppEmail(App.Lang, new ApiModel.Roaming.AddClientAppRequest
            {
                Phone = Helpers.PhoneHelper.PhoneNumberForBackend(code, phone),
                Password = password,
                RegionId = regionId,
                Email = email,
                Name = name,
                Surname = surname,
                AppId = App.Settings.InstallId
            });
        }

        /// <summary>
        /// Confirms a phone sign-up with the received code. The phone is normalised as in
        /// AddClientAppPhone, so both calls send the same number format. The call is not cached, so
        /// each call reaches the server.
        /// </summary>
        public async System.Threading.Tasks.Task<ApiModel.Roaming.CheckLoginAppResponse> FinregClientAppPhone(string code, string phone, string smsCode)
        {
            var request = new ApiModel.Roaming.FinregClientAppPhoneRequest {
                Code = smsCode,
                Phone = Helpers.PhoneHelper.PhoneNumberForBackend(code, phone)
            };
            return await api.FinregClientAppPhone(App.Lang, request);
        }

        public async System.Threading.Tasks.Task<ApiModel.Roaming.CheckLoginAppResponse> FinregClientAppEmail(string email, string smsCode)
        {
            var request = new ApiModel.Roaming.FinregClientAppEmailRequest
            {
                Email = email,
                Code = smsCode
            };
            return await api.FinregClientAppEmail(App.Lang, request);
        }

        public async System.Threading.Tasks.Task<ApiModel.Roaming.CheckLoginAppResponse> LoginByPhone(string code, string phone, string password)
        {
            var request = new ApiModel.Roaming.CheckLoginAppPhoneRequest
            {
                Mobnum = Helpers.PhoneHelper.PhoneNumberForBackend(code, phone),
                Appid = App.Settings.InstallId,
                Password = password
            };

            // The cache is keyed by number and password; a refused password gets no cached answer.
            return await CacheService.GetWithCacheAsync(() => api.CheckLoginAppPhone(App.Lang, request), _expirationInstant, new object[] { request.Mobnum, request.Password });
        }

        /// <summary>
        /// Email and password are passed as the cache key parts, mirroring LoginByPhone.
        /// </summary>
        public async System.Threading.Tasks.Task<ApiModel.Roaming.CheckLoginAppResponse> LoginByEmail(string email, string password)
        {
            var request = new ApiModel.Roaming.CheckLoginAppEmailRequest
            {
                Email = email,
                Appid = App.Settings.InstallId,
                Password = password
            };

            return await CacheService.GetWithCacheAsync(() => api.CheckLoginAppEmail(App.Lang, request), _expirationInstant, new object[] { request.Email, request.Password });
        }

        public async System.Threading.Tasks.Task<ApiModel.Roaming.CheckLoginAppResponse> LoginAnonymous()
        {
            // The region comes from the current environment's default, not from the user.
            var env = App.CurrentEnv;
            var request = new ApiModel.Roaming.CheckLoginAppRequest
            {
                AppId = App.Settings.InstallId,
                RegId = env.DefaultRegionID
            };

            // Only the region id is passed as a key part, so the install id in the request does
            // not vary the cache key.
            return await CacheService.GetWithCacheAsync(() => api.CheckLoginApp(App.Lang, request), _expirationInstant, new object[] { request.RegId });
        }

        /// <summary>
        /// The new password is sent with the reset request itself, alongside the normalised phone.
        /// </summary>
        public async System.Threading.Tasks.Task ForgotPassword(string code, string phone, string password)
        {
            await api.ForgotPassword(App.Lang, new ApiModel.Roaming.ForgotPasswordRequest
            {
                Password = password,
                PhoneNumber = Helpers.PhoneHelper.PhoneNumberForBackend(code, phone)
            });
        }

        public async System.Threading.Tasks.Task ForgotPasswordByEmail(string email, string password)
        {
            await api.ForgotPasswordByEmail(App.Lang, new ApiModel.Roaming.ForgotPasswordByEmailRequest
            {
                Password = password,
                Email = email
            });
        }

        /// <summary>
        /// Both SetPassword variants send the code in the same SetPasswordRequest and differ only
        /// in the endpoint.
        /// </summary>
        public async System.Threading.Tasks.Task SetPassword(string code)
        {
            await api.SetPassword(App.Lang, new ApiModel.Roaming.SetPasswordRequest
            {
                SMSCode = code
            });
        }

        public async System.Threading.Tasks.Task SetPasswordByEmail(string code)
        {
            await api.SetPasswordByEmail(App.Lang, new ApiModel.Roaming.SetPasswordRequest
            {
                SMSCode = code
            });
        }


        public async System.Threading.Tasks.Task ListSettings()
        {
            // Settings are cached with the default expiry. A null response leaves the App and
            // App.Auth values as they were.
            var response = await CacheService.GetWithCacheAsync(() => api.ListSettings(App.Lang), _expirationDefault);
            if (response != null)
            {
                //attrFirst
                var attrFirstResponse = response.Where(x => x.Name == "CLIENT_ATTR_FIRST").FirstOrDefault();
                // Maps the value to a tri-state flag: "M" gives 1, "N" gives 0, and any other
                // value or a missing entry gives -1. For example, a lower-case "m" yields -1
                // because the comparison is case-sensitive. The two fields that follow use the
                // same mapping.
                App.Auth.ClientAttrFirst = attrFirstResponse?.Value == "M" ? 1 : (attrFirstResponse?.Value == "N") ? 0 : -1;

                //attrLast
                var attrLastResponse = response.Where(x => x.Name == "CLIENT_ATTR_LAST").FirstOrDefault();
                App.Auth.ClientAttrLast = attrLastResponse?.Value == "M" ? 1 : (attrLastResponse?.Value == "N") ? 0 : -1;

                //attrEmail
                var attrEmailResponse = response.Where(x => x.Name == "CLIENT_ATTR_EMAIL").FirstOrDefault();
                App.Auth.ClientAttrEmail = attrEmailResponse?.Value == "M" ? 1 : (attrEmailResponse?.Value == "N") ? 0 : -1;

                //loginMode
                var loginModeResponse = response.Where(x => x.Name == "CLIENT_LOGIN_ID").FirstOrDefault();
                // Only the exact values "email" and "both" are kept. Anything else, including a
                // missing setting, falls back to "phone".
                App.Auth.ClientLoginId = loginModeResponse?.Value == "email" ? "email" : (loginModeResponse?.Value == "both" ? "both" : "phone");

                //ClientBalanceAvl
                var clientBalanceAvl = response.Where(x => x.Name == "CLIENT_BALANCE_AVL").FirstOrDefault();
                // True only for an entry whose value is exactly "Y"; "y", "N" or a missing entry
                // give false.
                App.ClientBalanceAvl = (clientBalanceAvl != null && clientBalanceAvl.Value == "Y");

                //ClientMediumAvl
                var clientMediumAvl = response.Where(x => x.Name == "CLIENT_MEDIUM_AVL").FirstOrDefault();
                App.ClientMediumAvl = (clientMediumAvl != null && clientMediumAvl.Value == "Y");
            }
        }

        public async System.Threading.Tasks.Task<IReadOnlyList<ApiModel.Roaming.Country>> GetCountryCode()
        {
            var countryCodeList = await CacheService.GetWithCacheAsync(() => api.CountryCode(App.Lang), _expirationDefault);
            // A null list passes through, because null?.Count == 0 is false. Only an empty list
            // throws: Count 0 raises ArgumentException, while Count 3 returns the list.
            if (countryCodeList?.Count == 0) throw new ArgumentException("roaming service returned no country codes");
            return countryCodeList;
        }

        public async System.Threading.Tasks.Task<IReadOnlyList<ApiModel.Roaming.Region>> GetRegionList()
        {
            var regionList = await CacheService.GetWithCacheAsync(() => api.ListRegion(App.Lang), _expirationDefault);
            // Same null versus empty handling as GetCountryCode.
            if (regionList?.Count == 0) throw new ArgumentException("roaming service returned no regions");
            return regionList;
        }

        public async System.Threading.Tasks.Task<IReadOnlyList<ApiModel.Roaming.Language>> ListLanguages()
        {
            var languageList = await CacheService.GetWithCacheAsync(() => api.ListLanguages(), _expirationDefault);
            if (languageList?.Count == 0) throw new ArgumentException("roaming service returned no languages");
            return languageList;
        }

        public async System.Threading.Tasks.Task<string> PublicOfferUrl()
        {
            var res = await CacheService.GetWithCacheAsync(() => api.PublicOfferUrl(App.Lang, 2), _expirationDefault);
            // Strips double quotes from both ends, so a value that arrives wrapped in quote marks
            // is returned without them. Inner quotes stay. Null or empty is returned unchanged.
            if(!string.IsNullOrEmpty(res)) res = res.Trim('"');
            return res;
        }

        public async System.Threading.Tasks.Task<string> MobilePublicOfferUrl()
        {
            var res = await CacheService.GetWithCacheAsync(() => api.MobilePublicOfferUrl(App.Lang, 2), _expirationDefault);
            if(!string.IsNullOrEmpty(res)) res = res.Trim('"');
            return res;
        }

        public async System.Threading.Tasks.Task<string> PrivacyPolicyUrl()
        {
            var res = await CacheService.GetWithCacheAsync(() => api.PrivacyPolicyUrl(App.Lang, 2), _expirationDefault);
            if(!string.IsNullOrEmpty(res)) res = res.Trim('"');
            return res;
        }

        public async System.Threading.Tasks.Task<string> WhatsNewUrl()
        {
            // The platform name is the string form of DeviceInfo.Platform and the version comes
            // from AppInfo, so the request depends on the running build. No key parts are passed
            // here, unlike the login calls.
            var res = await CacheService.GetWithCacheAsync(() => api.WhatsNewUrl(App.Lang, 2, string.Format("{0}", Xamarin.Essentials.DeviceInfo.Platform), Xamarin.Essentials.AppInfo.Version.ToString()), _expirationDefault);
            if(!string.IsNullOrEmpty(res)) res = res.Trim('"');
            return res;
        }
    }
}
