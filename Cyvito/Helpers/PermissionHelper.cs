/*
 * Checks a permission and requests it only when it is not already granted, then returns the final
 * status. On iOS 14 and later the request is started without being awaited, and the status is
 * polled every 50 ms until it is no longer Unknown. On other platforms the request is awaited
 * directly.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Cyvito.Helpers
{
    public static class PermissionHelper
    {
        public static async Task<PermissionStatus> CheckAndRequestPermissionAsync<TPermission>(TPermission permission) where TPermission : Xamarin.Essentials.Permissions.BasePermission, new()
        {
            if (Device.RuntimePlatform == Device.iOS && DeviceInfo.Version.Major >= 14)
            {
                var status = await permission.CheckStatusAsync();

                if (status != PermissionStatus.Granted)
                {
                    _ = Xamarin.Essentials.Permissions.RequestAsync<TPermission>();
                    // The loop ends at the first status other than Unknown, and keeps going for as
                    // long as it stays Unknown.
                    while ((status = await Xamarin.Essentials.Permissions.CheckStatusAsync<TPermission>()) == PermissionStatus.Unknown)
                    {
                        await Task.Delay(50);
                    }
                }

                return status;
            }

            var s = await permission.CheckStatusAsync();

            if (s != PermissionStatus.Granted)
                s = await permission.RequestAsync();

            return s;
        }
    }
}
