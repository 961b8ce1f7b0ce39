// Stand-in for the Java.* bindings of Mono.Android that Cyvito.Droid uses.
namespace Java.Lang
{
    public class Object : System.IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class Throwable : System.Exception
    {
        public Throwable(string message = null) : base(message)
        {
        }
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Throwable
    {
        public IOException(string message = null) : base(message)
        {
        }
    }
}

namespace Java.Util
{
    public static class Arrays
    {
        // A copy of newLength bytes, cut short or padded with zeros.
        public static byte[] CopyOf(byte[] original, int newLength)
        {
            var copy = new byte[newLength];
            System.Array.Copy(original, copy, System.Math.Min(original.Length, newLength));
            return copy;
        }
    }
}

namespace Java.Interop
{
    // Cyvito.Droid only imports this namespace (NfcReader.cs).
    public static class JavaObjectExtensions
    {
    }
}
