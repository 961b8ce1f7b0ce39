// Stand-in for Xamarin.Essentials.SecureStorage: on the device, values the keystore encrypts, kept
// apart from the preferences. The host has no keystore, so here they are kept unencrypted in their
// own file, secure_storage.json, in the app's data folder; Preferences.Clear leaves them.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        const string SharedName = "secure_storage";

        public static Task<string> GetAsync(string key) => Task.FromResult(Preferences.Get(key, null, SharedName));

        // As on the device, a null value is refused; Remove takes a value away.
        public static Task SetAsync(string key, string value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            Preferences.Set(key, value, SharedName);
            return Task.CompletedTask;
        }

        public static bool Remove(string key) => Preferences.Remove(key, SharedName);
    }
}
