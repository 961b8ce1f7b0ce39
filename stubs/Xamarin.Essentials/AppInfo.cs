// Stand-in for Xamarin.Essentials.AppInfo: the package name and version of the running app, as
// its manifest gives them (read through the Android stand-in's PackageManager).
using System;
using Android.Content.PM;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string PackageName => Platform.AppContext.PackageName;

        public static string VersionString => PackageInfo.VersionName;

        public static Version Version => Version.Parse(VersionString);

        public static string BuildString => PackageInfo.LongVersionCode.ToString();

        static PackageInfo PackageInfo => Platform.AppContext.PackageManager.GetPackageInfo(PackageName, 0);
    }
}
