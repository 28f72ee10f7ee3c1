using System;
using System.IO;
using Android.Device;
using SQLite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Drevo.Tests
{
    /// <summary>
    /// One phone folder for the whole run (the app's repositories keep their database open),
    /// emptied before each test.
    /// </summary>
    public static class TestPhone
    {
        static readonly string Root = Path.Combine(Path.GetTempPath(), "drevo-tests-" + Environment.ProcessId);

        public static Phone New()
        {
            var db = Path.Combine(Root, "data", "Documents", "DrevoDB.db3");
            if (File.Exists(db))
                using (var connection = new SQLiteConnection(db))
                {
                    connection.DeleteAll<Person>();
                    connection.DeleteAll<Event>();
                    connection.DeleteAll<Photo>();
                }
            if (File.Exists(db)) File.Delete(Path.Combine(Root, "data", "shared_prefs.txt"));
            if (File.Exists(db)) Directory.Delete(Path.Combine(Root, "sdcard"), true);
            return new Phone(Root, typeof(DrevoApp).Assembly);
        }

        /// <summary>
        /// The app started, past the first launch's hint.
        /// </summary>
        public static Phone Started()
        {
            var phone = New();
            phone.SetPreference("firstLaunch", "false");
            phone.Launch();
            return phone;
        }
    }
}
