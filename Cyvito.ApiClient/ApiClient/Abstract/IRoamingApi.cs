using System.Collections.Generic;
using System.Threading.Tasks;
using Cyvito.ApiModel.Roaming;
using Refit;

namespace Cyvito.ApiClient.Abstract
{
    [Headers("Content-Type: application/json")]
    public interface IRoamingApi
    {
        /// <summary>
        /// Nomre ile qeydiyyatda olub olmamagin yoxlanilmasi
        /// </summary>
        /// <param name="language"></param>
        /// <param name="phoneNumber"></param>
        /// <returns></returns>
        [Get("/api/Roaming/checkreg?lang={language}&phoneNumber={phoneNumber}")]
        Task<CheckRegistrationResponse> CheckRegistration(string language, string phoneNumber);

        /// <summary>
        /// E-Mail ile qeydiyyatda olub olmamagin yoxlanilmasi
        /// </summary>
        /// <param name="language"></param>
        /// <param name="email"></param>
        /// <returns></returns>
        [Get("/api/Roaming/checkregemail?lang={language}&email={email}")]
        Task<CheckRegistrationResponse> CheckRegistrationByEmail(string language, string email);

        /// <summary>
        /// CyviTo-da qeydiyat
        /// </summary>
        /// <param name="language"></param>
        /// <param name="account"></param>
        /// <returns></returns>
        [Post("/api/Roaming/addClientAppPhone?lang={language}")]
        Task AddClientAppPhone(string language, [Body] AddClientAppRequest account);

        /// <summary>
        /// CyviTo-da E-Mail qeydiyat
        /// </summary>
        /// <param name="language"></param>
        /// <param name="account"></param>
        /// <returns></returns>
        [Post("/api/Roaming/addClientAppEmail?lang={language}")]
        Task AddClientAppEmail(string language, [Body] AddClientAppRequest account);

        /// <summary>
        /// SMS Kodu ( CyviTo prosesi )
        /// </summary>
        /// <param name="language"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        [Post("/api/Roaming/finregClientAppPhone?lang={language}")]
        Task<CheckLoginAppResponse> FinregClientAppPhone(string language, [Body] FinregClientAppPhoneRequest request);

        /// <summary>
        /// Email Kodu ( CyviTo prosesi )
        /// </summary>
        /// <param name="language"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        [Post("/api/Roaming/finregClientAppEmail?lang={language}")]
        Task<CheckLoginAppResponse> FinregClientAppEmail(string language, [Body] FinregClientAppEmailRequest request);

        /// <summary>
        /// Cyvito App-a daxil olmaq - Databasedaki clientAppVerCode-u Reset edir!
        /// </summary>
        /// <param name="language"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        [Post("/api/Roaming/checkloginapp?lang={language}")]
        Task<CheckLoginAppResponse> CheckLoginApp(string language, [Body]CheckLoginAppRequest request);

        /// <summary>
        /// Nömrə ilə Cyvito App-a daxil olmaq - Databasedaki clientAppVerCode-u Reset edir!
        /// </summary>
        /// <param name="language"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        [Post("/api/Roaming/CheckLoginAppPhone?lang={language}")]
        Task<CheckLoginAppResponse> CheckLoginAppPhone(string language, [Body] CheckLoginAppPhoneRequest request);

        /// <summary>
        /// E-mail ilə Cyvito App-a daxil olmaq - Databasedaki clientAppVerCode-u Reset edir!
        /// </summary>
        /// <param name="language"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        [Post("/api/Roaming/CheckLoginAppEmail?lang={language}")]
        Task<CheckLoginAppResponse> CheckLoginAppEmail(string language, [Body] CheckLoginAppEmailRequest request);

        /// <summary>
        /// Şifrəni necə unutmusunuz sualına cavab olaraq kodun nömrəyə göndərilməsi
        /// </summary>
        /// <param name="language"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        [Post("/api/Roaming/forgotpwd?lang={language}")]
        Task ForgotPassword(string language, [Body] ForgotPasswordRequest request);

        /// <summary>
        /// Şifrəni necə unutmusunuz sualına cavab olaraq kod ilə sifrənin dəyişməsi
        /// </summary>
        /// <param name="language"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        [Post("/api/Roaming/setpassword?lang={language}")]
        Task SetPassword(string language, [Body] SetPasswordRequest request);

        /// <summary>
        /// Şifrəni necə unutmusunuz sualına cavab olaraq kodun email-ə göndərilməsi
        /// </summary>
        /// <param name="language"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        [Post("/api/Roaming/forgotpwdEmail?lang={language}")]
        Task ForgotPasswordByEmail(string language, [Body] ForgotPasswordByEmailRequest request);
        
        /// <summary>
        /// Şifrəni necə unutmusunuz sualına cavab olaraq email ilə sifrənin dəyişməsi
        /// </summary>
        /// <param name="language"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        [Post("/api/Roaming/setpasswordEmail?lang={language}")]
        Task SetPasswordByEmail(string language, [Body] SetPasswordRequest request);

        /// <summary>
        /// Tenzimleme menusunda
        /// </summary>
        /// <param name="language"></param>
        /// <returns></returns>
        [Get("/api/Roaming/ListSettings?lang={language}")]
        Task<IReadOnlyList<ListSettingsResponse>> ListSettings(string language);

        /// <summary>
        /// Qeydiyyat ücün - Get Country List
        /// </summary>
        /// <param name="language"></param>
        /// <returns></returns>
        [Get("/api/Roaming/countrycode?lang={language}")]
        Task<IReadOnlyList<Country>> CountryCode(string language);

        /// <summary>
        /// Qeydiyyat ücün - getRegion
        /// </summary>
        /// <param name="language"></param>
        /// <returns></returns>
        [Get("/api/Roaming/ListRegion?lang={language}")]
        Task<IReadOnlyList<Region>> ListRegion(string language);

        /// <summary>
        /// Tenzimleme menusunda - Get PublicOfferUrl
        /// </summary>
        /// <param name="language"></param>
        /// <param name="appType"></param>
        /// <returns></returns>
        [Get("/api/Roaming/publicofferurl?lang={language}&appType={appType}")]
        Task<string> PublicOfferUrl(string language, int appType);

        /// <summary>
        /// Tenzimleme menusunda - Get MobilePublicOfferUrl
        /// </summary>
        /// <param name="language"></param>
        /// <param name="appType"></param>
        /// <returns></returns>
        [Get("/api/Roaming/mobilepublicofferurl?lang={language}&appType={appType}")]
        Task<string> MobilePublicOfferUrl(string language, int appType);

        /// <summary>
        /// Tenzimleme menusunda - Get PrivacyPolicyUrl
        /// </summary>
        /// <param name="language"></param>
        /// <param name="appType"></param>
        /// <returns></returns>
        [Get("/api/Roaming/privacypolicyurl?lang={language}&appType={appType}")]
        Task<string> PrivacyPolicyUrl(string language, int appType);

        /// <summary>
        /// Yeniliklərə yoxla
        /// </summary>
        /// <param name="language"></param>
        /// <param name="appType"></param>
        /// <param name="mobilePlatform"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        [Get("/api/Roaming/whatsnewurl?lang={language}&appType={appType}&mobilePlatform={mobilePlatform}&version={version}")]
        Task<string> WhatsNewUrl(string language, int appType, string mobilePlatform, string version);

        /// <summary>
        /// This is the only route here that takes no lang value, so the list it returns does not
        /// vary by the caller's language.
        /// </summary>
        [Get("/api/Roaming/listlanguages")]
        Task<IReadOnlyList<Language>> ListLanguages();
    }
}
