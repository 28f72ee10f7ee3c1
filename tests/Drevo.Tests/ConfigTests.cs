using System.IO;
using System.Linq;
using Android.Preferences;
using Android.Widget;
using Drevo.Managers;
using Xunit;

namespace Drevo.Tests
{
    public class ConfigTests
    {
        /// <summary>
        /// A picture in the person's picture folder, saved as their photo.
        /// </summary>
        static string AddPicture(int code, string name)
        {
            var path = FileManager.DrevoPicStorage + code + "/" + name;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.Copy(TestPhone.Picture(name, 40, 30), path);
            PhotoManager.SavePhoto(new Photo { Person_id = code, Path = path });
            return path;
        }

        [Fact]
        public void SavedLanguageIsAppliedAndHomeRebuilt()
        {
            var phone = TestPhone.New();
            phone.SetPreference("firstLaunch", "false");
            PersonManager.SavePerson(new Person { imageID = 21, FirstName = "Ivan", LastName = "Petrov" });
            phone.Launch();
            var home = phone.Top;
            phone.Menu("action_settings");
            var config = phone.Top;
            phone.Select("langList", 1);
            phone.Tap("buttonSaveConfig");

            Assert.IsType<Config>(phone.Top);
            Assert.NotSame(config, phone.Top);
            Assert.Equal("ru", phone.Top.Resources.Configuration.Locale.Language);
            Assert.Equal(1, phone.Find<Spinner>("langList").SelectedItemPosition);
            var preferences = PreferenceManager.GetDefaultSharedPreferences(phone.Top);
            Assert.Equal("ru", preferences.GetString("key_language", ""));

            phone.Back();
            Assert.IsType<HomeScreen>(phone.Top);
            Assert.NotSame(home, phone.Top);
            Assert.Equal(0, preferences.GetInt("refresh_home", 1));
            phone.Tap("iv_21");
            Assert.Equal("Petrov Ivan", phone.Find<TextView>("text1").Text);
        }

        [Fact]
        public void BackupAndRestoreBringBackTheDataAndPictures()
        {
            var phone = TestPhone.New();
            phone.SetPreference("firstLaunch", "false");
            PersonManager.SavePerson(new Person { imageID = 21, FirstName = "Ivan" });
            var picture = AddPicture(21, "a.jpg");
            phone.Launch();
            phone.Menu("action_settings");
            phone.Tap("buttonBackup");
            phone.Button("positive");
            Assert.Equal("Done", phone.Toasts.Last());
            Assert.True(File.Exists(FileManager.DrevoStorage + "photosBackup.zip"));
            Assert.True(File.Exists(FileManager.DrevoDatabaseBackup));

            phone.Back();
            phone.Tap("iv_21");
            phone.Tap("fr_firstName");
            phone.Type("fr_edit_firstName", "Oleg");
            phone.Tap("fr_edit_ok");
            Assert.Equal("Oleg", PersonManager.GetPerson(21).FirstName);
            File.Delete(picture);
            var added = AddPicture(22, "b.jpg");
            phone.Menu("home");
            phone.Menu("action_settings");
            phone.Tap("buttonRestore");
            phone.Button("positive");
            Assert.Equal(new[] { "Done", "Done" }, phone.Toasts);
            Assert.Null(phone.Top);

            phone.Launch();
            phone.Tap("iv_21");
            Assert.Equal("Ivan ", phone.Find<TextView>("fr_firstName").Text);
            Assert.True(File.Exists(picture));
            Assert.False(File.Exists(added));
            Assert.Equal(picture, PhotoManager.GetPhotos().Single().Path);
        }

        [Fact]
        public void BackupWithoutPhotosIsDone()
        {
            var phone = TestPhone.Started();
            PersonManager.SavePerson(new Person { imageID = 21, FirstName = "Ivan" });
            phone.Menu("action_settings");
            phone.Tap("buttonBackup");
            phone.Button("positive");
            Assert.Equal("Done", phone.Toasts.Last());
            Assert.True(File.Exists(FileManager.DrevoDatabaseBackup));
        }

        [Fact]
        public void FailedRestoreKeepsTheData()
        {
            var phone = TestPhone.Started();
            PersonManager.SavePerson(new Person { imageID = 21, FirstName = "Ivan" });
            var picture = AddPicture(21, "a.jpg");
            phone.Menu("action_settings");
            phone.Tap("buttonRestore");
            phone.Button("positive");
            Assert.Equal("Failed", phone.Toasts.Last());
            Assert.Null(phone.Top);
            Assert.Equal("Ivan", PersonManager.GetPerson(21).FirstName);
            Assert.Single(PhotoManager.GetPhotos());
            Assert.True(File.Exists(picture));
        }
    }
}
