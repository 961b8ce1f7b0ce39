/*
 * Exposes the app's stored settings as typed properties over Xamarin.Essentials Preferences and
 * SecureStorage. Each property uses its own name as the key, except CurrentTheme, which uses
 * "Theme". When nothing is stored, a read returns that property's own default. The two password
 * properties live in SecureStorage, and any copy still in Preferences is moved there when the
 * value is first read. Lists are stored as JSON through the private helpers, and a length cap is
 * applied when they are written. List getters return a freshly deserialized copy, so a change is
 * only kept when the list is assigned back.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Essentials;
using ZXing;

namespace Cyvito.Services
{
    public class SettingService
    {
        /// <summary>
        /// Created lazily: the first read that finds nothing stores a new GUID. The value then
        /// stays fixed until Clear removes it, and the next read makes a new one.
        /// </summary>
        public string InstallId
        {
            get
            {
                var ret = Preferences.Get(nameof(InstallId), default(string));
                if (string.IsNullOrEmpty(ret))
                {
                    ret = $"{Guid.NewGuid()}";
                    Preferences.Set(nameof(InstallId), ret);
                }
                return ret;
            }
        }

        public string ApVersionGetResponse
        {
            get
            {
                return Preferences.Get(nameof(ApVersionGetResponse), default(string));
            }
            set
            {
                Preferences.Set(nameof(ApVersionGetResponse), value);
            }
        }

        /// <summary>
        /// Stored as JSON. Assigning null writes the text "null", which reads back as null rather
        /// than as an empty list.
        /// </summary>
        public List<Cyvito.ApiModel.Client.ApDataGetResponse> ApDataGetResponse
        {
            get
            {
                return GetSerializedValueOrDefault(nameof(ApDataGetResponse), default(List<Cyvito.ApiModel.Client.ApDataGetResponse>));
            }
            set
            {
                AddOrUpdateSerializedValue(nameof(ApDataGetResponse), value);
            }
        }

        public string CurrentAppVersion
        {
            get
            {
                return Preferences.Get(nameof(CurrentAppVersion), default(string));
            }
            set
            {
                Preferences.Set(nameof(CurrentAppVersion), value);
            }
        }

        /// <summary>
        /// Base64 token used by BarcodeService. When it is absent or cannot be decoded, that
        /// service asks for a new token.
        /// </summary>
        public string Barcode
        {
            get
            {
                return Preferences.Get(nameof(Barcode), default(string));
            }
            set
            {
                Preferences.Set(nameof(Barcode), value);
            }
        }

        /// <summary>
        /// Kept in SecureStorage through GetSecureValue and SetSecureValue, so the getter blocks on
        /// an asynchronous storage call.
        /// </summary>
        public string FingerprintPassword
        {
            get
            {
                return GetSecureValue(nameof(FingerprintPassword));
            }
            set
            {
                SetSecureValue(nameof(FingerprintPassword), value);
            }
        }

        public string FingerprintCountryCode
        {
            get
            {
                return Preferences.Get(nameof(FingerprintCountryCode), default(string));
            }
            set
            {
                Preferences.Set(nameof(FingerprintCountryCode), value);
            }
        }

        public string FingerprintPhone
        {
            get
            {
                return Preferences.Get(nameof(FingerprintPhone), default(string));
            }
            set
            {
                Preferences.Set(nameof(FingerprintPhone), value);
            }
        }

        public string FingerprintEmail
        {
            get
            {
                return Preferences.Get(nameof(FingerprintEmail), default(string));
            }
            set
            {
                Preferences.Set(nameof(FingerprintEmail), value);
            }
        }

        /// <summary>
        /// Follows the same secure-storage path as FingerprintPassword, including moving any copy
        /// held in Preferences.
        /// </summary>
        public string UserPassword
        {
            get
            {
                return GetSecureValue(nameof(UserPassword));
            }
            set
            {
                SetSecureValue(nameof(UserPassword), value);
            }
        }

        public string CountryCode
        {
            get
            {
                return Preferences.Get(nameof(CountryCode), default(string));
            }
            set
            {
                Preferences.Set(nameof(CountryCode), value);
            }
        }

        public string UserPhone
        {
            get
            {
                return Preferences.Get(nameof(UserPhone), default(string));
            }
            set
            {
                Preferences.Set(nameof(UserPhone), value);
            }
        }        

        public string UserEmail
        {
            get
            {
                return Preferences.Get(nameof(UserEmail), default(string));
            }
            set
            {
                Preferences.Set(nameof(UserEmail), value);
            }
        }

        /// <summary>
        /// An unset value reads as false, and the same holds for IsActive and IsRegister.
        /// </summary>
        public bool IsFingerPrint
        {
            get
            {
                return Preferences.Get(nameof(IsFingerPrint), false);
            }
            set
            {
                Preferences.Set(nameof(IsFingerPrint), value);
            }
        }

        /// <summary>
        /// Defaults to true when never set, unlike the false-default flags, and IsFirstRun behaves
        /// the same way. Clear therefore makes both read as true again.
        /// </summary>
        public bool IsFirstLogin
        {
            get
            {
                return Preferences.Get(nameof(IsFirstLogin), true);
            }
            set
            {
                Preferences.Set(nameof(IsFirstLogin), value);
            }
        }

        public bool IsActive
        {
            get
            {
                return Preferences.Get(nameof(IsActive), false);
            }
            set
            {
                Preferences.Set(nameof(IsActive), value);
            }
        }

        public bool IsFirstRun
        {
            get
            {
                return Preferences.Get(nameof(IsFirstRun), true);
            }
            set
            {
                Preferences.Set(nameof(IsFirstRun), value);
            }
        }

        public bool IsRegister
        {
            get
            {
                return Preferences.Get(nameof(IsRegister), false);
            }
            set
            {
                Preferences.Set(nameof(IsRegister), value);
            }
        }

        /// <summary>
        /// Reads as 0 when no region has been saved.
        /// </summary>
        public int DefaultRegionID
        {
            get
            {
                return Preferences.Get(nameof(DefaultRegionID), 0);
            }
            set
            {
                Preferences.Set(nameof(DefaultRegionID), value);
            }
        }

        public string RoamingApi
        {
            get
            {
                return Preferences.Get(nameof(RoamingApi), default(string));
            }
            set
            {
                Preferences.Set(nameof(RoamingApi), value);
            }
        }

        public string VersionApi
        {
            get
            {
                return Preferences.Get(nameof(VersionApi), default(string));
            }
            set
            {
                Preferences.Set(nameof(VersionApi), value);
            }
        }

        public string RegionApi
        {
            get
            {
                return Preferences.Get(nameof(RegionApi), default(string));
            }
            set
            {
                Preferences.Set(nameof(RegionApi), value);
            }
        }

        /// <summary>
        /// Falls back to the device culture name, and a stored "en" is mapped to "en-us" before the
        /// lookup. GetCultureInfo throws for a name it does not recognise.
        /// </summary>
        public CultureInfo CurrentCulture
        {
            get
            {
                var ret = Preferences.Get(nameof(CurrentCulture), CultureInfo.CurrentCulture.Name);
                if (ret == "en")
                    ret = "en-us";
                return CultureInfo.GetCultureInfo(ret);
            }
            set
            {
                // Only the culture name is stored, and the "en" mapping is applied when the value
                // is read back.
                Preferences.Set(nameof(CurrentCulture), value?.Name);
            }
        }

        public string BannerVer
        {
            get
            {
                return Preferences.Get(nameof(BannerVer), default(string));
            }
            set
            {
                Preferences.Set(nameof(BannerVer), value);
            }
        }

        /// <summary>
        /// Stored as the enum member's name, and AZTEC is used when nothing is stored. Enum.Parse
        /// throws if the stored text is not a BarcodeFormat name.
        /// </summary>
        public BarcodeFormat BarcodeFormat
        {
            get
            {
                var barcode = Preferences.Get(nameof(BarcodeFormat), default(string));
                if (!string.IsNullOrEmpty(barcode))
                    return (BarcodeFormat)Enum.Parse(typeof(BarcodeFormat), barcode);
                else
                    return BarcodeFormat.AZTEC;
            }
            set
            {
                Preferences.Set(nameof(BarcodeFormat), $"{value}");
            }
        }

        /// <summary>
        /// A stored name counts only if it appears in Constants.Environments; otherwise the current
        /// app's default environment is returned. The setter writes "" for null, which the getter
        /// treats as unset.
        /// </summary>
        public string Env
        {
            get
            {
                var env = Preferences.Get(nameof(Env), default(string));
                if (!string.IsNullOrEmpty(env) && Constants.Environments.Any(x => x.Name == env))
                {
                    return env;
                }
                return App.CurrentMobileApp.DefaultEnvironment.Name;
            }
            set
            {
                Preferences.Set(nameof(Env), value ?? "");
            }
        }

        /// <summary>
        /// The key is "Theme", not the property name, and an empty value gives
        /// Models.Theme.Default.
        /// </summary>
        public Models.Theme CurrentTheme
        {
            get
            {
                var theme = Preferences.Get("Theme", default(string));
                if (!string.IsNullOrEmpty(theme))
                    return (Models.Theme)Enum.Parse(typeof(Models.Theme), theme);
                else
                    return Models.Theme.Default;
            }
            set
            {
                Preferences.Set("Theme", $"{value}");
            }
        }

        public string CurrentVersion
        {
            get
            {
                return Preferences.Get(nameof(CurrentVersion), default(string));
            }
            set
            {
                Preferences.Set(nameof(CurrentVersion), value);
            }
        }

        public string Handle
        {
            get
            {
                return Preferences.Get(nameof(Handle), default(string));
            }
            set
            {
                Preferences.Set(nameof(Handle), value);
            }
        }

        public List<string> HttpLogMessages
        {
            get
            {
                return GetSerializedValueOrDefault(nameof(HttpLogMessages), new List<string>());
            }
            set
            {
                // Keeps the last 100 entries in list order. For example, 130 entries skip 30 and
                // keep the final 100. A single pass always brings the count to 100, so the loop
                // body runs at most once.
                var logs = (value ?? new List<string>()).ToList();
                while (logs.Count > 100)
                    logs = logs.Skip(logs.Count - 100).Take(100).ToList();
                AddOrUpdateSerializedValue(nameof(HttpLogMessages), logs);
            }
        }

        public List<Models.SerializedLogMessage> LastLogEntries
        {
            get
            {
                return GetSerializedValueOrDefault(nameof(LastLogEntries), new List<Models.SerializedLogMessage>());
            }
            set
            {
                // Sorted newest first by Date and cut to 100 before saving, so the getter also
                // returns the entries newest first.
                AddOrUpdateSerializedValue(
                    nameof(LastLogEntries),
                    (value ?? new List<Models.SerializedLogMessage>())
                        .OrderByDescending(x => x.Date)
                        .Take(100)
                        .ToList()
                );
            }
        }

        public List<Models.Notification> LastNotifications
        {
            get
            {
                return GetSerializedValueOrDefault(nameof(LastNotifications), new List<Models.Notification>());
            }
            set
            {
                // Works like LastLogEntries but keeps only the 10 newest notifications.
                AddOrUpdateSerializedValue(
                    nameof(LastNotifications),
                    (value ?? new List<Models.Notification>())
                        .OrderByDescending(x => x.Date)
                        .Take(10)
                        .ToList()
                 );
            }
        }

        public string TicketGifVer
        {
            get
            {
                return Preferences.Get(nameof(TicketGifVer), default(string));
            }
            set
            {
                Preferences.Set(nameof(TicketGifVer), value);
            }
        }

        public string CountryName
        {
            get
            {
                return Preferences.Get(nameof(CountryName), default(string));
            }
            set
            {
                Preferences.Set(nameof(CountryName), value);
            }
        }

        /// <summary>
        /// Preferences.Clear removes every preference, including InstallId, the Barcode token and
        /// the chosen environment.
        /// </summary>
        public void Clear()
        {
            Preferences.Clear();
            // SecureStorage is a separate store that Preferences.Clear does not touch, so the two
            // password keys are removed here explicitly.
            SecureStorage.Remove(nameof(FingerprintPassword));
            SecureStorage.Remove(nameof(UserPassword));
        }

        /// <summary>
        /// Reads a value from secure storage, moving any value still held in preferences there.
        /// </summary>
        private static string GetSecureValue(string key)
        {
            // Blocks on the asynchronous read. When the secure store has nothing but Preferences
            // still holds the key, that value is copied to SecureStorage, and SetSecureValue then
            // removes the copy in Preferences.
            var ret = SecureStorage.GetAsync(key).GetAwaiter().GetResult();
            if (ret == null && Preferences.ContainsKey(key))
            {
                ret = Preferences.Get(key, default(string));
                SetSecureValue(key, ret);
            }
            return ret;
        }

        private static void SetSecureValue(string key, string value)
        {
            // A null value deletes the secure entry instead of storing null.
            if (value == null)
                SecureStorage.Remove(key);
            else
                SecureStorage.SetAsync(key, value).GetAwaiter().GetResult();
            // Runs after either branch, so no copy of the key is left in Preferences after any
            // write.
            Preferences.Remove(key);
        }

        static void AddOrUpdateSerializedValue<T>(string key, T value)
        {
            try
            {
                var str = JsonConvert.SerializeObject(value);
                Preferences.Set(key, str);
            }
            catch (Exception e)
            {
                App.Log.LogError(e, nameof(AddOrUpdateSerializedValue));
                // A failed serialisation removes the key, so later reads return the default rather
                // than an older stored value.
                Preferences.Remove(key);
            }
        }

        static T GetSerializedValueOrDefault<T>(string key, T defaultValue)
        {
            // Reading "" for a missing key makes both a missing and an empty value return
            // defaultValue.
            var json = Preferences.Get(key, "");
            if (string.IsNullOrEmpty(json))
                return defaultValue;
            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception e)
            {
                // Unreadable JSON is logged and the default is returned, while the stored text
                // stays in place until the next write.
                App.Log.LogError(e, nameof(GetSerializedValueOrDefault));
                return defaultValue;
            }
        }

    }
}
