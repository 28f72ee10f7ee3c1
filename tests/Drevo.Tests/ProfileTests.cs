using System;
using System.IO;
using System.Linq;
using Android.Device;
using Android.Views;
using Android.Widget;
using Drevo.Managers;
using Xunit;

namespace Drevo.Tests
{
    public class ProfileTests
    {
        static Phone FatherOpened(Person father)
        {
            var phone = TestPhone.New();
            PersonManager.SavePerson(father);
            phone.SetPreference("firstLaunch", "false");
            phone.Launch();
            phone.Tap("iv_21");
            return phone;
        }

        static string Text(Phone phone, string name)
        {
            return phone.Find<TextView>(name).Text;
        }

        [Fact]
        public void EditedNamesAndDatesAreSavedAndShown()
        {
            var phone = TestPhone.Started();
            phone.Tap("iv_21");
            Assert.Equal("father", Text(phone, "text2"));
            phone.Tap("fio");
            phone.Type("fr_edit_firstName", "ivan");
            phone.Type("fr_edit_lastName", "petrov");
            phone.Tap("fr_edit_ok");
            phone.Tap("fr_birthDate");
            phone.SetNumber("birthDay", 5);
            phone.Select("birthMonthsList", 3);
            phone.SetNumber("birthYear17", 19);
            phone.SetNumber("birthYear17_19", 50);
            phone.Tap("fr_edit_ok");
            phone.Tap("fr_deathDate");
            phone.SetNumber("deathYear17", 20);
            phone.SetNumber("deathYear17_19", 1);
            phone.Tap("fr_edit_ok");

            var saved = PersonManager.GetPerson(21);
            Assert.Equal(("ivan", "petrov"), (saved.FirstName, saved.LastName));
            Assert.Equal((new DateTime(1950, 3, 5), 0), (saved.BirthDate, saved.BirthDateMask));
            Assert.Equal((new DateTime(2001, 1, 1), 11), (saved.DeathDate, saved.DeathDateMask));
            Assert.Equal("Ivan Petrov", Text(phone, "text1"));
            Assert.Equal("03.05.1950", Text(phone, "fr_birthDate"));
            Assert.Equal("2001", Text(phone, "fr_deathDate"));

            phone.Tap("fr_birthDate");
            phone.Tap("clearBirth");
            Assert.Equal(4, PersonManager.GetPerson(21).BirthDateMask);
            Assert.Equal("", Text(phone, "fr_birthDate"));
        }

        [Fact]
        public void WrongDatesAreRefusedWithAToast()
        {
            var phone = FatherOpened(new Person { imageID = 21, FirstName = "ivan", BirthDate = new DateTime(1950, 3, 5), BirthDateMask = 0 });
            phone.Tap("fr_birthDate");
            phone.SetNumber("birthDay", 31);
            phone.Select("birthMonthsList", 2);
            phone.Tap("fr_edit_ok");
            Assert.Equal("Wrong date", phone.Toasts.Last());
            Assert.Equal(new DateTime(1950, 3, 5), PersonManager.GetPerson(21).BirthDate);

            phone.Tap("fr_deathDate");
            phone.SetNumber("deathYear17", 19);
            phone.SetNumber("deathYear17_19", 40);
            phone.Tap("fr_edit_ok");
            Assert.Equal("Death date is before birth date", phone.Toasts.Last());
            Assert.Equal(4, PersonManager.GetPerson(21).DeathDateMask);
        }

        [Fact]
        public void EditModeItemLocksTheProfile()
        {
            var phone = FatherOpened(new Person { imageID = 21, FirstName = "ivan" });
            phone.Menu("menu_editDB");
            Assert.True(PersonManager.GetPerson(21).NoEditProfile);
            phone.Tap("fr_firstName");
            Assert.Null(phone.TopDialog);
            Assert.False(phone.Find<CheckBox>("isAlive").Enabled);

            phone.Menu("menu_editDB");
            Assert.False(PersonManager.GetPerson(21).NoEditProfile);
            Assert.True(phone.Find<CheckBox>("isAlive").Enabled);
        }

        [Fact]
        public void AliveIsSavedAndHidesTheDeathDate()
        {
            var phone = TestPhone.Started();
            phone.Tap("iv_21");
            phone.Tap("isAlive");
            Assert.True(PersonManager.GetPerson(21).Alive);
            Assert.Equal(ViewStates.Gone, phone.Find("fr_deathDate").Visibility);
            phone.Tap("isAlive");
            Assert.False(PersonManager.GetPerson(21).Alive);
            Assert.Equal(ViewStates.Visible, phone.Find("fr_deathDate").Visibility);
        }

        [Fact]
        public void DeleteRemovesPersonPhotosAndEventsAndRefreshesHome()
        {
            var phone = TestPhone.New();
            var folder = FileManager.DrevoPicStorage + 21;
            Directory.CreateDirectory(folder);
            File.Copy(TestPhone.Picture("dad.jpg", 80, 80), folder + "/dad.jpg");
            var photo = new Photo { Person_id = 21, Path = folder + "/dad.jpg", PathCrop = folder + "/dad.jpg" };
            PhotoManager.SavePhoto(photo);
            PersonManager.SavePerson(new Person { imageID = 21, FirstName = "ivan", PicId = photo.ID });
            EventManager.SaveEvent(new Event { Person_id = 21, Title = "School" });
            phone.SetPreference("firstLaunch", "false");
            phone.Launch();
            Func<string> avatar = () => phone.Screen().Split('\n').First(l => l.Trim().StartsWith("iv_21 "));
            Assert.Contains("img=dad.jpg", avatar());

            phone.Tap("iv_21");
            phone.Menu("menu_del");
            phone.Button("positive");
            Assert.IsType<HomeScreen>(phone.Top);
            Assert.Null(PersonManager.GetPerson(21));
            Assert.Empty(PhotoManager.GetPhotos(21));
            Assert.Empty(EventManager.GetEvents(21));
            Assert.False(Directory.Exists(folder));
            Assert.Contains("img=maleAnon", avatar());
        }

        [Fact]
        public void SetDatesSetsTheMaskOrRefuses()
        {
            var phone = TestPhone.Started();
            var p = new Person();
            Assert.True(AndroidViewsHelper.SetDates(phone.Top, 4, "1950", 3, "5", null, p));
            Assert.Equal((new DateTime(1950, 3, 5), 0), (p.BirthDate, p.BirthDateMask));
            AndroidViewsHelper.SetDates(phone.Top, 4, "1950", 3, "", null, p);
            Assert.Equal((new DateTime(1950, 3, 1), 1), (p.BirthDate, p.BirthDateMask));
            AndroidViewsHelper.SetDates(phone.Top, 5, "1960", 0, "", null, p);
            Assert.Equal((new DateTime(1960, 1, 1), 11), (p.DeathDate, p.DeathDateMask));
            AndroidViewsHelper.SetDates(phone.Top, 5, "1970", 0, "7", null, p);
            Assert.Equal((new DateTime(1970, 1, 1), 11), (p.DeathDate, p.DeathDateMask));

            Assert.False(AndroidViewsHelper.SetDates(phone.Top, 4, "1600", 3, "5", null, p));
            Assert.False(AndroidViewsHelper.SetDates(phone.Top, 4, "1950", 3, "32", null, p));
            Assert.Equal(new[] { "Wrong date", "Wrong date" }, phone.Toasts);
            Assert.Equal(new DateTime(1950, 3, 1), p.BirthDate);

            var ev = new Event { Date = new DateTime(1957, 9, 1), DateMask = 0 };
            Assert.True(AndroidViewsHelper.SetDates(phone.Top, 3, "", 0, "", ev));
            Assert.Equal((default(DateTime), 4), (ev.Date, ev.DateMask));
        }

        [Fact]
        public void DatesAndNamesFollowTheLocale()
        {
            var date = new DateTime(1950, 3, 5);
            Assert.Equal("05.03.1950", ActivityHelper.FormatBymask(date, 0, "", "ru"));
            Assert.Equal("03.05.1950", ActivityHelper.FormatBymask(date, 0, "", "en"));
            Assert.Equal("03.1950", ActivityHelper.FormatBymask(date, 1));
            Assert.Equal("1950", ActivityHelper.FormatBymask(date, 11));
            Assert.Equal("none", ActivityHelper.FormatBymask(date, 4, "none"));

            var title = new TextView(TestPhone.Started().Top);
            var person = new Person { FirstName = "ivan", LastName = "petrov" };
            ActivityHelper.SetActionBarTitle(title, person, "ru");
            Assert.Equal("Petrov Ivan", title.Text);
            ActivityHelper.SetActionBarTitle(title, person, "en");
            Assert.Equal("Ivan Petrov", title.Text);
        }
    }
}
