// Stand-in for Xamarin.Essentials.Preferences: the app's preferences, kept in one JSON file
// (preferences.json, a flat object key -> value) in the app's data folder, so a restart keeps them.
// The folder is read at each use: CYVITO_DATA_DIR, else LocalApplicationData/Cyvito.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly object gate = new object();

        static string DataDirectory
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("CYVITO_DATA_DIR");
                return string.IsNullOrEmpty(dir)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Cyvito")
                    : dir;
            }
        }

        // The default file, or one of its own for a shared name (as SecureStorage keeps apart).
        static string FilePath(string sharedName) => Path.Combine(DataDirectory, (sharedName ?? "preferences") + ".json");

        public static bool ContainsKey(string key) => Read().ContainsKey(key);

        public static void Remove(string key) => Remove(key, null);

        internal static bool Remove(string key, string sharedName)
        {
            var removed = false;
            Update(values => removed = values.Remove(key), sharedName);
            return removed;
        }

        public static void Clear() => Update(values => values.Clear());

        public static string Get(string key, string defaultValue) => Get(key, defaultValue, null);

        internal static string Get(string key, string defaultValue, string sharedName) =>
            Read(FilePath(sharedName)).TryGetValue(key, out var value) && value.ValueKind == JsonValueKind.String ? value.GetString() : defaultValue;

        public static bool Get(string key, bool defaultValue) =>
            Read().TryGetValue(key, out var value) && (value.ValueKind == JsonValueKind.True || value.ValueKind == JsonValueKind.False)
                ? value.GetBoolean() : defaultValue;

        public static int Get(string key, int defaultValue) =>
            Read().TryGetValue(key, out var value) && value.ValueKind == JsonValueKind.Number && value.TryGetInt32(out var number)
                ? number : defaultValue;

        // As on the device, setting a null string removes the key.
        public static void Set(string key, string value) => Set(key, value, null);

        internal static void Set(string key, string value, string sharedName) => Update(values =>
        {
            if (value == null)
                values.Remove(key);
            else
                values[key] = JsonSerializer.SerializeToElement(value);
        }, sharedName);

        public static void Set(string key, bool value) => Update(values => values[key] = JsonSerializer.SerializeToElement(value));

        public static void Set(string key, int value) => Update(values => values[key] = JsonSerializer.SerializeToElement(value));

        static Dictionary<string, JsonElement> Read(string path = null)
        {
            lock (gate)
            {
                path ??= FilePath(null);
                return File.Exists(path)
                    ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) ?? new Dictionary<string, JsonElement>()
                    : new Dictionary<string, JsonElement>();
            }
        }

        // Reads and writes back the same file, even if the folder setting changes meanwhile; the
        // new content replaces the file at once, so a reader never sees it half written.
        static void Update(Action<Dictionary<string, JsonElement>> change, string sharedName = null)
        {
            lock (gate)
            {
                var path = FilePath(sharedName);
                var values = Read(path);
                change(values);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path + ".new", JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
                File.Move(path + ".new", path, true);
            }
        }
    }
}
