/*
 * Formats a color as #AARRGGBB with alpha first, truncating each channel: opaque red gives
 * "#FFFF0000", and a channel of 0.5 becomes 7F.
 */
using Xamarin.Forms;
namespace Cyvito.Extensions
{
    public static class ColorExtensions
    {
		public static string GetHexString(this Color color)
        {
            var r = (int)(color.R * 255);
            var g = (int)(color.G * 255);
            var b = (int)(color.B * 255);
            var a = (int)(color.A * 255);

            return $"#{a:X2}{r:X2}{g:X2}{b:X2}";
        }
    }
}
