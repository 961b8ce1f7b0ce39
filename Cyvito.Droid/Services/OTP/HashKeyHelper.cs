using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Android.Content;
using Android.Content.PM;

namespace Cyvito.Droid.Services.OTP
{
    /// <summary>
    /// The app's hash for the SMS Retriever API: the SHA-256 of "package name + space + signing
    /// certificate", cut to 9 bytes and written as 11 Base64 characters. Null when the package
    /// has no signature.
    /// </summary>
    public class HashKeyHelper
    {
        public string GetAppHashKey(Context context)
        {
            var packageName = context.PackageName;
            var signatures = context.PackageManager.GetPackageInfo(packageName, PackageInfoFlags.Signatures).Signatures;
            return signatures.Select(s => Hash(packageName, s.ToCharsString())).FirstOrDefault();
        }

        static string Hash(string packageName, string signature)
        {
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(packageName + " " + signature));
            return Convert.ToBase64String(hash, 0, 9).Substring(0, 11);
        }
    }
}
