using System;
using System.IO;
using TrackSanta;
using Xamarin.Forms;

[assembly: Dependency(typeof(Tracker.DAL.FileAccessHelper))]
namespace Tracker.DAL
{
    public class FileAccessHelper : TrackerDatabase.IFileAccessHelper
    {
        /// <summary>
        /// The database lives in the app's local data folder. The first time, the bundled copy
        /// embedded in the app is written there.
        /// </summary>
        public string GetDBPathAndCreateIfNotExists(string dbName)
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string dbPath = Path.Combine(folder, dbName);
            if (!File.Exists(dbPath))
            {
                Directory.CreateDirectory(folder);
                using (Stream bundled = Utils.GetStream("TrackSanta." + dbName))
                using (FileStream copy = File.Create(dbPath))
                {
                    bundled.CopyTo(copy);
                }
            }
            return dbPath;
        }
    }
}
