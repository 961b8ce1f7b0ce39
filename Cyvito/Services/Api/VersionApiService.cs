/*
 * Asks the version API whether the given app version is accepted on this platform and caches the
 * answer per version string. It returns true without a call when no API is set.
 */
namespace Cyvito.Services.Api
{
    public class VersionApiService : BaseApiService
    {
        private Cyvito.ApiClient.Abstract.IVersionApi api => App.ApiClient.VersionApi;

        public async System.Threading.Tasks.Task<bool> CheckVersion(string version)
        {
            if (api == null) return true;
            string platform = Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS ? "iOS" : "Android";
            var response = await CacheService.GetWithCacheAsync(() => api.CheckVersion(platform, version), _expirationInstant, new object[] { version });
            return response == "Ok";
        }
    }
}
