// Stand-in for the Android.Views, Android.Widget, Android.Graphics, Android.Util, Android.Provider,
// Android.Runtime and Android.Media types of Mono.Android that Cyvito.Droid uses. Nothing is drawn on the
// headless host: a toast is printed, the status bar colour is only kept, and bitmaps are
// decoded, scaled and encoded by SkiaSharp.
using System;
using System.IO;
using Android.Content;
using Android.OS;
using SkiaSharp;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public IBinder WindowToken => null;
    }

    public class Window : Java.Lang.Object
    {
        public Android.Graphics.Color StatusBarColor { get; private set; }

        public void SetStatusBarColor(Android.Graphics.Color color) => StatusBarColor = color;
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None = 0
    }

    public class InputMethodManager : Java.Lang.Object
    {
        // No soft keyboard is shown on the headless host.
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => false;
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text) => this.text = text;

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => Console.WriteLine($"toast: {text}");
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        Color(int argb) => this.argb = argb;

        public int ToArgb() => argb;

        // "#RRGGBB" or "#AARRGGBB", as on Android.
        public static Color ParseColor(string colorString)
        {
            if (colorString != null && colorString.StartsWith("#") && (colorString.Length == 7 || colorString.Length == 9)
                && uint.TryParse(colorString.Substring(1), System.Globalization.NumberStyles.HexNumber, null, out var value))
                return new Color((int)(colorString.Length == 7 ? value | 0xFF000000 : value));
            throw new ArgumentException("Unknown color");
        }

        public override string ToString() => $"#{argb:X8}";
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        readonly SKBitmap pixels;

        internal Bitmap(SKBitmap pixels) => this.pixels = pixels;

        public int Width => pixels.Width;

        public int Height => pixels.Height;

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) =>
            new Bitmap(src.pixels.Resize(new SKImageInfo(dstWidth, dstHeight), filter ? new SKSamplingOptions(SKFilterMode.Linear) : SKSamplingOptions.Default));

        public void Recycle() => pixels.Dispose();

        public bool Compress(CompressFormat format, int quality, Stream stream) => pixels.Encode(stream, format.Format, quality);

        public sealed class CompressFormat : Java.Lang.Object
        {
            CompressFormat(SKEncodedImageFormat format) => Format = format;

            internal SKEncodedImageFormat Format { get; }

            public static CompressFormat Png { get; } = new CompressFormat(SKEncodedImageFormat.Png);
        }
    }

    public static class BitmapFactory
    {
        // Null for data that is no image, as on Android.
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
        {
            var pixels = SKBitmap.Decode(new ReadOnlySpan<byte>(data, offset, length));
            return pixels == null ? null : new Bitmap(pixels);
        }

        public class Options : Java.Lang.Object
        {
            [Obsolete]
            public bool InPurgeable { get; set; }
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            System.Diagnostics.Debug.WriteLine($"D/{tag}: {msg}");
            return 0;
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionNfcSettings = "android.settings.NFC_SETTINGS";
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        // Resource ids are the constants of the Resource class as written; nothing to update.
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Media
{
    // Cyvito.Droid only imports this namespace (MyFirebaseMessagingService.cs).
    public static class RingtoneManager
    {
    }
}
