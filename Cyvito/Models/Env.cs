/*
 * Describes one named environment with its default region ID and API addresses.
 */
namespace Cyvito.Models
{
    public class Env
    {
        public const string CUSTOM = "Custom";

        public int DefaultRegionID { get; set; }
        public string Name { get; set; }
        public string RegionApi { get; set; }
        public string RoamingApi { get; set; }
        public string VersionApi { get; set; }

        /// <summary>
        /// Only Name is set here; the rest stay 0 or null.
        /// </summary>
        public Env(string name)
        {
            Name = name;
        }
    }
}
