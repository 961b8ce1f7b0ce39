/*
 * Language entry read from the keys code and name, with two helpers that build a new CultureInfo
 * from Code on every read.
 */
using System.Globalization;
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Roaming
{
    public class Language
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        public CultureInfo CultureInfo
        {
            get
            {
                // An unknown or null Code throws here, and the catch returns InvariantCulture in
                // its place.
                try
                {
                    return new CultureInfo(Code);
                }
                catch
                {
                    return CultureInfo.InvariantCulture;
                }
            }
        }

        public string NativeName
        {
            get
            {
                try
                {
                    var culture = new CultureInfo(Code);
                    // Title-cases the culture's native name using the current culture's rules; any
                    // failure gives null, not a fallback name.
                    return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(culture.NativeName);
                }
                catch
                {
                    return null;
                }
            }
        }
    }
}
