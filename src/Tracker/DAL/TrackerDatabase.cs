/*
 * Reads and writes bunny and egg pin rows through one SQLite connection that every instance
 * shares. The connection opens on first use, at a database path that a platform-registered helper
 * creates. Queries return whole tables or egg pins filtered by marker.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SQLite;
using TrackSanta.Models;
using Xamarin.Forms;

namespace Tracker.DAL
{
    public class TrackerDatabase
    {
        public const SQLite.SQLiteOpenFlags Const_Flags = SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.SharedCache;
        // Lazy initialization
        static readonly Lazy<SQLiteAsyncConnection> lazyInitializer = new Lazy<SQLiteAsyncConnection>(() =>
        {
            // An IFileAccessHelper implementation must be registered with DependencyService before
            // the first database call.
            string databasePath = DependencyService.Get<IFileAccessHelper>().GetDBPathAndCreateIfNotExists("TrackSanta.db");
            return new SQLiteAsyncConnection(databasePath, Const_Flags);
        });

        static SQLiteAsyncConnection Database => lazyInitializer.Value;

        public TrackerDatabase()
        {
        }

        public Task<List<BunnyPin>> GetBunnyPinAsync()
        {
            return Database.Table<BunnyPin>().ToListAsync();
        }

        public Task<List<EggPin>> GetEggPinAsync()
        {
            return Database.Table<EggPin>().ToListAsync();
        }

        public Task<List<EggPin>> GetEggPinAsync(decimal marker)
        {
            // The comparison is strict: with a marker of 3, egg pins whose BunnyPinMarker is
            // exactly 3 are left out.
            return Database.Table<EggPin>().Where(e => e.BunnyPinMarker < marker).ToListAsync();
        }

        public Task<int> SaveBunnyPinAsync(BunnyPin bunnyPin)
        {
            return Database.InsertAsync(bunnyPin);
        }

        public interface IFileAccessHelper
        {
            string GetDBPathAndCreateIfNotExists(string dbName);
        }
    }
}
