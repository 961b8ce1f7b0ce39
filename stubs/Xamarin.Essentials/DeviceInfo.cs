// Stand-in for Xamarin.Essentials.DeviceInfo: an Android phone (the headless host of stubs/Android).
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// All values here are fixed; the real class reads them from the running device.
    /// </summary>
    public static class DeviceInfo
    {
        public static string Model => "AndroidHost";

        public static string Manufacturer => "unknown";

        public static string VersionString => "13";

        public static Version Version => new Version(13, 0);

        public static DevicePlatform Platform => DevicePlatform.Android;

        public static DeviceIdiom Idiom => DeviceIdiom.Phone;
    }

    public readonly struct DevicePlatform
    {
        readonly string devicePlatform;

        /// <summary>
        /// Only Android exists here; the real struct also offers iOS, UWP and others.
        /// </summary>
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        DevicePlatform(string devicePlatform) => this.devicePlatform = devicePlatform;

        public override bool Equals(object obj) => obj is DevicePlatform other && devicePlatform == other.devicePlatform;

        public override int GetHashCode() => devicePlatform?.GetHashCode() ?? 0;

        public override string ToString() => devicePlatform ?? string.Empty;

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public readonly struct DeviceIdiom
    {
        readonly string deviceIdiom;

        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        DeviceIdiom(string deviceIdiom) => this.deviceIdiom = deviceIdiom;

        public override string ToString() => deviceIdiom ?? string.Empty;
    }
}
