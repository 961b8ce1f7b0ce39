using Cyvito.ApiModel;

namespace Cyvito.Models
{
    /// <summary>
    /// Only PackageName is set by the constructor. All other properties keep their defaults until
    /// assigned.
    /// </summary>
    public class MobileApp
    {
        public MobileApp(string pkgName)
        {
            PackageName = pkgName;
        }

        public string AppCenterConnectionString { get; set; }
        public string MerchantId { get; set; }
        public string AppDeveloperName { get; set; }
        public Env DefaultEnvironment { get; set; }

        /// <summary>
        /// App's display name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Application package for platform
        /// </summary>
        public string PackageName { get; set; }

        public string StoreUrl { get; set; }

        /// <summary>
        /// App's display title
        /// </summary>
        public string Title { get; set; }

    }
}
