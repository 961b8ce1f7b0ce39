/*
 * Switches the user's region with a body-less POST that puts the region, the language and the user
 * id cUID all in the query string.
 */
using System.Threading.Tasks;
using Refit;
using Cyvito.ApiModel;
using Cyvito.ApiModel.Client;

namespace Cyvito.ApiClient.Abstract
{
    [Headers("Content-Type: application/json")]
    public interface IRegionApi
    {
        [Post("/api/ChangeRegion?regionId={regionId}&lang={language}&uid={cUID}")]
        Task ChangeRegion(int regionId, string language, string cUID);
    }
}
