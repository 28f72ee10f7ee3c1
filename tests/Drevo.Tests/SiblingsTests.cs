using Android.Views;
using Android.Widget;
using Drevo.Managers;
using Xunit;

namespace Drevo.Tests
{
    public class SiblingsTests
    {
        readonly Android.Device.Phone phone;

        public SiblingsTests()
        {
            phone = TestPhone.New();
            phone.SetPreference("firstLaunch", "false");
        }

        void Open(bool hintSeen, params Person[] persons)
        {
            foreach (var person in persons)
                PersonManager.SavePerson(person);
            if (hintSeen)
                phone.SetPreference("firstLaunch2", "false");
            phone.Launch();
            phone.Menu("action_go_to_relatives");
        }

        [Fact]
        public void PlusAddsABrotherWhoShowsInTheRelativesRowAndOpens()
        {
            Open(true, new Person { imageID = 22, FirstName = "Anna", Gender = 2 });
            phone.Tap("BrudersSchweisterB_3");
            phone.Tap("btnMale");
            Assert.IsType<PersonDetailsScreen>(phone.Top);
            Assert.Equal("brother of the mother", phone.Find<TextView>("text2").Text);
            phone.Tap("fio");
            phone.Type("fr_edit_firstName", "Petr");
            phone.Tap("fr_edit_ok");
            phone.Back();
            Assert.IsType<Geshwister>(phone.Top);
            Assert.Same(phone.Find("BrudersSchweisterB_3").Parent, phone.Find("22001").Parent);
            Assert.Equal(22, PersonManager.GetPerson(22001).IAmGeshwisterOfId);
            phone.Tap("22001");
            Assert.Equal("Petr ", phone.Find<TextView>("text1").Text);
            Assert.Equal("brother of the mother", phone.Find<TextView>("text2").Text);
        }

        [Fact]
        public void RowShowsASiblingsPhotoAndTheNextSiblingIsNumberedOn()
        {
            var photo = new Photo { Person_id = 22001, PathCrop = TestPhone.Picture("brother.jpg", 90, 90) };
            PhotoManager.SavePhoto(photo);
            Open(true, new Person { imageID = 22, Gender = 2 },
                new Person { imageID = 22001, IAmGeshwisterOfId = 22, PicId = photo.ID });
            Assert.Contains("22001 SquareImageView2 #male img=brother.jpg 90x90", phone.Screen());
            phone.Tap("BrudersSchweisterB_3");
            phone.Tap("btnFemale");
            Assert.Equal("sister of the mother", phone.Find<TextView>("text2").Text);
            phone.Tap("fio");
            phone.Type("fr_edit_firstName", "Olga");
            phone.Tap("fr_edit_ok");
            var sister = PersonManager.GetPerson(22002);
            Assert.Equal((2, 22, "Olga"), (sister.Gender, sister.IAmGeshwisterOfId, sister.FirstName));
        }

        [Fact]
        public void HintShowsOnTheFirstVisitOnlyAndARelativeNotSavedGetsTheToast()
        {
            Open(false);
            Assert.Equal(ViewStates.Visible, phone.Find("hintWindow").Visibility);
            Assert.Equal(ViewStates.Gone, phone.Find("FamilyLayoutBox").Visibility);
            phone.Tap("hint_got_it_button");
            Assert.Equal(ViewStates.Visible, phone.Find("FamilyLayoutBox").Visibility);
            phone.Back();
            phone.Menu("action_go_to_relatives");
            Assert.Equal(ViewStates.Gone, phone.Find("hintWindow").Visibility);
            phone.Tap("BrudersSchweisterB_2");
            Assert.Equal("Save this profile first", Assert.Single(phone.Toasts));
            Assert.Null(phone.TopDialog);
        }
    }
}
