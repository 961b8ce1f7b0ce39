/*
 * Wraps the MonkeyCache SQLite Barrel to cache API results. The public GetWithCacheAsync overloads
 * build a key from the calling file and member names, App.Lang and optional extra keys, then call
 * the private overload. That overload returns the cached value and calls getter only when the
 * device is online and the entry has expired. A reply of Unauthorized resets App.Auth.RoamingData,
 * runs TryLogin and retries getter once; other API errors are shown through DoHandleException and
 * yield the default. The remaining methods read, write or empty entries by raw key.
 */
using Cyvito.ApiModel.Roaming;
using MonkeyCache.SQLite;
using Newtonsoft.Json;
using Refit;
using System.Runtime.CompilerServices;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Essentials;
using System.Linq;
using System.IO;

namespace Cyvito.Services
{
    public static class CacheService
    {
        public static void EmptyAll()
        {
            Barrel.Current.EmptyAll();
        }

        public static void EmptyKey(string key)
        {
            Barrel.Current.Empty(key);
        }

        /// <summary>
        /// Example: called from LoadCards in CardService.cs with cacheKeys { 5 } while App.Lang is
        /// "en", the key is "CardService.LoadCards;en;5". The language part gives each language its
        /// own entry.
        /// </summary>
        public static async Task<T> GetWithCacheAsync<T>(
            Func<Task<T>> getter,
            T defaultVal,
            TimeSpan expiration,
            object[] cacheKeys = null,
            [CallerMemberName] string callerMemberName = "",
            [CallerFilePath] string callerFilePath = "")
        {
            return await GetWithCacheAsync<T>(GetKey(callerFilePath, callerMemberName, cacheKeys), getter, defaultVal, expiration);
        }

        /// <summary>
        /// Same as above with default(T) as the fallback. For reference types, a failed call then
        /// returns null and nothing is cached.
        /// </summary>
        public static async Task<T> GetWithCacheAsync<T>(
            Func<Task<T>> getter,
            TimeSpan expiration,
            object[] cacheKeys = null,
            [CallerMemberName] string callerMemberName = "",
            [CallerFilePath] string callerFilePath = "")
        {
            return await GetWithCacheAsync<T>(GetKey(callerFilePath, callerMemberName, cacheKeys), getter, default(T), expiration);
        }

        /// <summary>
        /// Unless a default is substituted, a value is returned, even if stale; an error that the
        /// server answers with gives the default. Error dialogs and logging happen here, and
        /// exceptions are not passed on.
        /// </summary>
        private static async Task<T> GetWithCacheAsync<T>(string key, Func<Task<T>> getter, T defaultVal, TimeSpan expiration, bool forceRefresh = false)
        {
            T result = default(T);
            bool cacheRead = false;
			try
            {
                // A missing key yields default(T). The cached value, even a stale one, is what is
                // returned when offline or when the entry is still fresh.
                result = Barrel.Current.Get<T>(key);
                cacheRead = true;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // The public overloads never pass forceRefresh, so refresh depends only on
                    // expiry.
                    if (forceRefresh || Barrel.Current.IsExpired(key))
                    {
                        try
                        {
                            result = await getter();
                            // A null reply is not cached here. The result stays null, and the
                            // default handling below replaces it, overwriting the stale entry when
                            // defaultVal is not null.
                            if (result != null)
                            {
                                Barrel.Current.Add(key, result, expiration);
                            }
                        }
                        catch (ApiException apiEx)
                        {
                            // Only one retry is made: an exception from the second getter call
                            // leaves this catch and reaches the outer handlers.
                            if (apiEx.ReasonPhrase == "Unauthorized")
                            {
                                App.Auth.RoamingData = new CheckLoginAppResponse();
                                await App.Auth.TryLogin();
                                result = await getter();
                                if (result != null)
                                {
                                    Barrel.Current.Add(key, result, expiration);
                                }
                            }
                            else { throw; }
                        }
                    }
                }
            }
            catch (ApiException ex)
            {
                // The cached value read earlier is discarded, so an API error always falls back to
                // defaultVal. A body that does not parse as a string dictionary produces no
                // dialog.
                result = default(T);
                Dictionary<string, string> content = null;
                if (!string.IsNullOrEmpty(ex.Content))
                {
                    try { content = (await ex.GetContentAsAsync<Dictionary<string, string>>()); }
                    catch { }
                }
                if (content != null)
                {
                    var errorCode = content.ContainsKey("errorCode") ? content["errorCode"] : "";
                    var errorUserMessage = content.ContainsKey("errorUserMessage") ? content["errorUserMessage"] : "";
                    var errorDeveloperMessage = content.ContainsKey("errorDeveloperMessage") ? content["errorDeveloperMessage"] : "";

                    // The first dialog shows the user message, else the error code, else status
                    // and reason such as "404: Not Found". "More" reveals status, code and
                    // developer message.
                    await DoHandleException(
                        null,
                        !string.IsNullOrEmpty(errorUserMessage) ? errorUserMessage : !string.IsNullOrEmpty(errorCode) ? errorCode : $"{(int)ex.StatusCode}: {ex.ReasonPhrase}",
                        $"{(int)ex.StatusCode}: {ex.ReasonPhrase}", errorCode + " - [" + errorDeveloperMessage + "]");
                }
            }
            catch (Exception ex)
            {
                // A non-API failure while reading the entry drops it, so an unreadable cached value
                // is not read again.
                if (!cacheRead)
                {
                    Barrel.Current.Empty(key);
                }
                // No dialog is shown here. If the failure came after the cache read, for example
                // from getter, result still holds the cached value and that is returned.
                App.Log.LogError(ex, new Dictionary<string, string>() { { "service", nameof(CacheService) } });
            }
            // A result equal to default(T) is replaced by defaultVal, which is also cached, already
            // expired. For value types this means a real 0 or false from the server is replaced too.
            if (EqualityComparer<T>.Default.Equals(result, default(T)))
            {
                result = defaultVal;
                if (result != null)
                {
                    Barrel.Current.Add(key, result, TimeSpan.Zero);
                }
            }
                return result;
        }

        /// <summary>
        /// Direct access by raw key, without the caller and language parts that GetKey adds.
        /// </summary>
        public static T GetValue<T>(string key)
        {
            return Barrel.Current.Get<T>(key);
        }

        public static void SetValue<T>(string key, T value, TimeSpan expiration)
        {
            Barrel.Current.Add(key, value, expiration);
        }

        private static string GetKey(
            string callerFilePath,
            string callerMemberName,
            object[] cacheKeys = null)
        {
            // Backslashes are replaced with the platform separator so
            // Path.GetFileNameWithoutExtension strips the folders of a path recorded on Windows;
            // for example, "C:\src\CardService.cs" becomes "CardService".
            char directorySeparatorChar = (char)typeof(Path).GetTypeInfo().GetDeclaredField(nameof(Path.DirectorySeparatorChar)).GetValue(null);
            var classFileName = Path.GetFileNameWithoutExtension(callerFilePath.Replace('\\', directorySeparatorChar));
            return string.Join(";", new List<object> { classFileName + "." + callerMemberName, App.Lang }.Concat(cacheKeys ?? new object[] { }));
        }

        /// <summary>
        /// The only call here passes neither errorHandler nor IsQuiet, so the dialog is always
        /// shown. Any exception from it is swallowed.
        /// </summary>
        private static async Task DoHandleException(string title1, string message1, string title2, string message2, Action errorHandler = null, bool IsQuiet = false)
        {
            try
            {
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    if (!IsQuiet)
                    {
                        await App.MessageBox.ShowErrorMessage(title1, message1, title2, message2);
                    }
                    errorHandler?.Invoke();
                });
            }
            catch { }
        }
    }
}
