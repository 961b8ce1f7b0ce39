using System.Threading.Tasks;
using Refit;

namespace Cyvito.ApiClient.Abstract
{
    /// <summary>
    /// Platform and version go into path segments instead of the query, so a value containing a
    /// slash would change the route that is matched.
    /// </summary>
    [Headers("Content-Type: application/json")]
    public interface IVersionApi
    {
        /// <summary>
        /// Versiya yoxla
        /// </summary>
        /// <param name="platform">android / ios</param>
        /// <param name="version">1.2.3.45</param>
        /// <returns></returns>
        [Get("/api/CheckVersion/{platform}/{version}")]
        Task<string> CheckVersion(string platform, string version);
    }
}
