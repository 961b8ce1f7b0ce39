// Stands in for the packages MonkeyCache and MonkeyCache.SQLite: a key-value cache whose entries
// carry an expiry. Each entry is stored as JSON in a SQLite file (through sqlite-net-pcl), one file
// per ApplicationId in the app's data folder (CYVITO_DATA_DIR, else LocalApplicationData/Cyvito).
using System;
using System.IO;
using Newtonsoft.Json;
using SQLite;

namespace MonkeyCache
{
    public interface IBarrel
    {
        void Add<T>(string key, T data, TimeSpan expireIn);
        T Get<T>(string key);
        bool IsExpired(string key);
        void Empty(params string[] key);
        void EmptyAll();
    }
}

namespace MonkeyCache.SQLite
{
    public class Barrel : IBarrel
    {
        static readonly object gate = new object();
        static Barrel current;

        public static string ApplicationId { get; set; }

        public static IBarrel Current => current ?? (current = new Barrel());

        class Entry
        {
            [PrimaryKey]
            public string Id { get; set; }
            public string Contents { get; set; }
            public DateTime ExpirationDate { get; set; }
        }

        /// <summary>The data folder is read at each use, so each launch may have its own.</summary>
        static T Use<T>(Func<SQLiteConnection, T> action)
        {
            if (string.IsNullOrEmpty(ApplicationId))
                throw new InvalidOperationException("Barrel.ApplicationId has not been set");
            var folder = Environment.GetEnvironmentVariable("CYVITO_DATA_DIR");
            if (string.IsNullOrEmpty(folder))
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Cyvito");
            Directory.CreateDirectory(folder);
            lock (gate)
            {
                using (var db = new SQLiteConnection(Path.Combine(folder, ApplicationId + ".barrel.sqlite")))
                {
                    db.CreateTable<Entry>();
                    return action(db);
                }
            }
        }

        public void Add<T>(string key, T data, TimeSpan expireIn) =>
            Use(db => db.InsertOrReplace(new Entry { Id = key, Contents = JsonConvert.SerializeObject(data), ExpirationDate = DateTime.UtcNow.Add(expireIn) }));

        /// <summary>The stored value, expired or not; default when there is none.</summary>
        public T Get<T>(string key)
        {
            var entry = Use(db => db.Find<Entry>(key));
            return entry == null ? default : JsonConvert.DeserializeObject<T>(entry.Contents);
        }

        /// <summary>A missing entry counts as expired.</summary>
        public bool IsExpired(string key)
        {
            var entry = Use(db => db.Find<Entry>(key));
            return entry == null || DateTime.UtcNow > entry.ExpirationDate;
        }

        public void Empty(params string[] key) => Use(db =>
        {
            foreach (var k in key) db.Delete<Entry>(k);
            return 0;
        });

        public void EmptyAll() => Use(db => db.DeleteAll<Entry>());
    }
}
