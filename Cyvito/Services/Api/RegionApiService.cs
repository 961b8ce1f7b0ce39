/*
 * Sends a region change to the region API with the current language and the client id as token,
 * and does nothing when no API is set.
 */
namespace Cyvito.Services.Api
{
    public class RegionApiService : BaseApiService
    {
        private string _authToken => App.Auth.RoamingData.ClientId;
        private Cyvito.ApiClient.Abstract.IRegionApi api => App.ApiClient.RegionApi;

        public async System.Threading.Tasks.Task ChangeRegion(int regionId)
        {
            if (api == null) return;
            await api.ChangeRegion(regionId, App.Lang, _authToken);
        }
    }
}
