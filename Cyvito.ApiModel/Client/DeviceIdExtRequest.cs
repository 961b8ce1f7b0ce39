/*
 * Request made of app build and version, device and OS strings, an InstallationId, a Handle and an
 * integer RegionId. None has a JSON attribute, so key names follow serializer settings.
 */
namespace Cyvito.ApiModel.Client
{
    public class DeviceIdExtRequest
    {
        public string AppBuild { get; set; }
        public string AppVersion { get; set; }
        public string Handle { get; set; }
        public string Idiom { get; set; }
        public string InstallationId { get; set; }
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string OsPlatform { get; set; }
        public string OsVersionNumber { get; set; }
        public string Platform { get; set; }
        public int RegionId { get; set; }
    }
}
