using System.Collections.Generic;
using Cyvito.Extensions;
using Cyvito.Models;
using Cyvito.Services;
using Xamarin.Forms;

namespace Cyvito.Helpers
{
    public static class ThemeHelper
    {
        public static void SetCurrentTheme(Theme theme)
        {
            // Unknown falls back to Peltebex for the resources only. The settings still store the
            // theme as passed.
            var appliedTheme = theme == Theme.Unknown ? Theme.Peltebex : theme;

            var keys = new List<string> { "ThemeMainColor", "ThemeMainAccentColor", "ThemeAccentColor2" };

            foreach (var key in keys)
            {
                // Each key is copied from its themed variant, e.g. "ThemeMainColor" from
                // "ThemeMainColorPeltebex". The variant must exist in the resources.
                Application.Current.Resources[key] = Application.Current.Resources[$"{key}{appliedTheme}"];
            }

            if (Device.RuntimePlatform == Device.Android)
            {
                var statusBar = DependencyService.Get<IStatusBarColor>();
                // This is read after the copy so the status bar gets the new theme's colour.
                var c = (Color)Application.Current.Resources["ThemeMainColor"];
                statusBar?.SetStatusBarColor(c.GetHexString());
            }
            
            App.Settings.CurrentTheme = theme;

	        App.Log.LogEvent(
		        LogEvent.ColorTheme, new Dictionary<string, string>() { { "theme", $"{theme}" } }, nameof(SetCurrentTheme));
        }
    }
}
