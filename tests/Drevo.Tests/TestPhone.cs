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
        /// A picture file of the given size (a JPEG, or a PNG for a .png name) outside the app.
        /// </summary>
        public static string Picture(string name, int width, int height)
        {
            var path = Path.Combine(Root, "pictures", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var bitmap = Android.Graphics.Bitmap.CreateBitmap(width, height, Android.Graphics.Bitmap.Config.Argb8888);
            using (var file = File.Create(path))
                bitmap.Compress(name.EndsWith(".png") ? Android.Graphics.Bitmap.CompressFormat.Png : Android.Graphics.Bitmap.CompressFormat.Jpeg, 90, file);
            return path;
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
