/*
 * Switches the process-wide default culture and UI culture, along with the saved
 * App.Settings.CurrentCulture, to a requested culture, falling back to en-us when it is
 * unsupported. The async form accepts a culture only if its name matches a code in both
 * Constants.AppLangs and the list from App.RoamingService.ListLanguages, ignoring case. The sync
 * form checks only Constants.AppLangs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Cyvito.ApiModel.Roaming;
using Cyvito.Services;

namespace Cyvito.Helpers
{
    public static class CultureHelper
    {
        public static async Task SetCurrentCultureAsync(CultureInfo culture)
        {
            List<Language> availableAppLanguages = Constants.AppLangs;
            var availableLanguages = await App.RoamingService.ListLanguages();
            // The culture is rejected if either list lacks it; a rejection is logged with the
            // lowercased name before the fallback.
            if (availableAppLanguages.All(x => x.Code.ToLower() != culture.Name.ToLower()) ||
                availableLanguages.All(x => x.Code.ToLower() != culture.Name.ToLower()))
            {
                App.Log.LogEvent(LogEvent.CannotSetCulture, new Dictionary<string, string> { { "culture", culture.Name.ToLower() } }, "SetCurrentCultureAsync");
                culture = CultureInfo.GetCultureInfo("en-us"); //"en-us"
            }

            // Assigning only when one of the three names differs leaves everything untouched when
            // all already match. The defaults apply to threads that have not set their own
            // culture.
            if (CultureInfo.DefaultThreadCurrentCulture?.Name != culture.Name ||
                CultureInfo.DefaultThreadCurrentUICulture?.Name != culture.Name ||
                App.Settings.CurrentCulture.Name != culture.Name)
            {
                CultureInfo.DefaultThreadCurrentCulture = culture;
                CultureInfo.DefaultThreadCurrentUICulture = culture;
                App.Settings.CurrentCulture = culture;
            }
        }

        public static void SetCurrentCulture(CultureInfo culture)
        {
            if (Constants.AppLangs.All(x => x.Code.ToLower() != culture.Name.ToLower()))
            {
                App.Log.LogEvent(LogEvent.CannotSetCulture, new Dictionary<string, string> { { "culture", culture.Name.ToLower() } }, "SetCurrentCulture");
                culture = CultureInfo.GetCultureInfo("en-us"); //"en-us"
            }

            if (CultureInfo.DefaultThreadCurrentCulture?.Name != culture.Name ||
                CultureInfo.DefaultThreadCurrentUICulture?.Name != culture.Name ||
                App.Settings.CurrentCulture.Name != culture.Name)
            {
                CultureInfo.DefaultThreadCurrentCulture = culture;
                CultureInfo.DefaultThreadCurrentUICulture = culture;
                App.Settings.CurrentCulture = culture;
            }
        }
    }
}
