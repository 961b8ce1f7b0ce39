/*
 * Pairs a short UrlType with a Url; CheckLoginAppResponse looks entries up by UrlType.
 */
namespace Cyvito.ApiModel.Roaming
{
    public class ApiInfo
    {
        public short UrlType { get; set; }
        public string Url { get; set; }
    }
}
