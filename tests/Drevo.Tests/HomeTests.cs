using System;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Device;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Preferences;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Drevo.Managers;
using SkiaSharp;
using Xunit;

namespace Drevo.Tests
{
    public class HomeTests
    {
        static Phone Start(Action data, params string[] prefs)
        {
            var phone = TestPhone.New();
            data?.Invoke();
            phone.SetPreference("firstLaunch", "false");
            for (int i = 0; i < prefs.Length; i += 2)
                phone.SetPreference(prefs[i], prefs[i + 1]);
            phone.Launch();
            return phone;
        }

        static void Save(int code, string picture)
        {
            var photo = new Photo { Person_id = code, Path = picture, PathCrop = picture };
            PhotoManager.SavePhoto(photo);
            PersonManager.SavePerson(new Person { imageID = code, PicId = photo.ID });
        }

        /// <summary>
        /// The image a view shows, as the screen names it (file or drawable name).
        /// </summary>
        static string Img(Phone phone, string view)
        {
            var line = phone.Screen().Split('\n').First(l => l.TrimStart().StartsWith(view + " ") || l.Contains("#" + view + " "));
            return line.Split("img=")[1].Split(' ')[0];
        }

        static Bitmap Shown(Phone phone, string view)
        {
            return ((BitmapDrawable)((LayerDrawable)phone.Find<ImageView>(view).Drawable).GetDrawable(0)).Bitmap;
        }

        static SKBitmap Pixels(Bitmap bitmap)
        {
            var png = new MemoryStream();
            bitmap.Compress(Bitmap.CompressFormat.Png, 100, png);
            return SKBitmap.Decode(png.ToArray());
        }

        static DrevoApp App(Phone phone)
        {
            return (DrevoApp)phone.Top.ApplicationContext;
        }

        static ISharedPreferences Prefs(Phone phone)
        {
            return PreferenceManager.GetDefaultSharedPreferences(phone.Top);
        }

        [Fact]
        public void TreeShowsSavedPhotosRoundedAndCachedAndSquaresTheUsersPhoto()
        {
            var me = TestPhone.Picture("me.jpg", 300, 100);
            var wide = new SKBitmap(300, 100);
            using (var canvas = new SKCanvas(wide))
            {
                canvas.Clear(SKColors.Red);
                canvas.DrawRect(100, 0, 100, 100, new SKPaint { Color = SKColors.Lime });
            }
            File.WriteAllBytes(me, wide.Encode(SKEncodedImageFormat.Jpeg, 100).ToArray());
            var phone = Start(() =>
            {
                Save(21, TestPhone.Picture("pa.jpg", 90, 90));
                Save(1, me);
            });

            Assert.Equal("pa.jpg", Img(phone, "iv_21"));
            Assert.Equal("me.jpg", Img(phone, "iv_1"));
            var avatar = Shown(phone, "iv_21");
            Assert.Same(avatar, App(phone).GetBitmapFromMemCache(Resource.Id.iv_21.ToString()));
            var pixels = Pixels(avatar);
            Assert.Equal(0, pixels.GetPixel(0, 0).Alpha);
            Assert.Equal(255, pixels.GetPixel(pixels.Width / 2, pixels.Height / 2).Alpha);

            var squared = Pixels(BitmapFactory.DecodeFile(me));
            Assert.Equal((100, 100), (squared.Width, squared.Height));
            var left = squared.GetPixel(5, 50);
            Assert.True(left.Green > 200 && left.Red < 80, "not the centred square: " + left);
        }

        [Fact]
        public void RelativesWithoutAPhotoGetTheAnonymousImageOfTheirTagUncached()
        {
            var phone = Start(null, "childCount", "1");
            Assert.Equal("maleAnon", Img(phone, "iv_21"));
            Assert.Equal("femaleAnon", Img(phone, "iv_22"));
            Assert.Equal("germa_square", Img(phone, "iv_1"));
            Assert.Equal("child_square", Img(phone, "iv_100"));
            Assert.Null(App(phone).GetBitmapFromMemCache(Resource.Id.iv_21.ToString()));
            Assert.Null(App(phone).GetBitmapFromMemCache("iv_100"));
        }

        [Fact]
        public void PagerSlotIsTheChildsCodeAndChildrenPastTheCountAreLeftOut()
        {
            var phone = Start(() =>
            {
                Save(101, TestPhone.Picture("kid.jpg", 90, 90));
                Save(105, TestPhone.Picture("late.jpg", 90, 90));
            }, "childCount", "3");
            var pager = phone.Find<ViewPager>("home_pager_childs");
            Assert.Equal(3, pager.Adapter.Count);
            Assert.Equal(new[] { "iv_100", "iv_101", "iv_102" }, Enumerable.Range(0, pager.ChildCount).Select(i => pager.GetChildAt(i).Tag.ToString()));
            Assert.Equal("child_square", Img(phone, "iv_100"));
            Assert.Equal("kid.jpg", Img(phone, "iv_101"));
            Assert.Equal("child_square", Img(phone, "iv_102"));
            Assert.DoesNotContain("late.jpg", phone.Screen());
            Assert.Same(Shown(phone, "iv_101"), App(phone).GetBitmapFromMemCache("iv_101"));
        }

        [Theory]
        [InlineData("rbN", 0)]
        [InlineData("rbHusband", 1)]
        [InlineData("rbWife", 2)]
        public void SpouseChoiceIsStoredAndOkPlacesTheSpousePhoto(string radio, int spouse)
        {
            var phone = Start(null, "spouse", ((spouse + 1) % 3).ToString());
            phone.Menu("action_dialog_spouse");
            phone.Tap(radio);
            phone.Tap("spouse_ok");
            Assert.Null(phone.TopDialog);
            Assert.Equal(spouse, Prefs(phone).GetInt("spouse", -1));
            var view = phone.Find<ImageView>("germa_wife");
            var lp = (FrameLayout.LayoutParams)view.LayoutParameters;
            int margin = (int)((int)(1080 / 3.5 + 1) * 1.14);
            Assert.Equal(spouse == 0 ? ViewStates.Gone : ViewStates.Visible, view.Visibility);
            Assert.Equal(spouse == 2 ? margin : 0, lp.LeftMargin);
            Assert.Equal(spouse == 1 ? margin : 0, lp.RightMargin);
        }

        [Theory]
        [InlineData(4)]
        [InlineData(0)]
        public void ChildrenCountIsStoredAndThePagerRebuilt(int count)
        {
            var phone = Start(null, "childCount", "2");
            phone.Menu("action_dialog_children");
            Assert.Equal(2, phone.Find<NumberPicker>("spouse_relationship").Value);
            phone.SetNumber("spouse_relationship", count);
            phone.Tap("spouse_ok");
            Assert.Equal(count, Prefs(phone).GetInt("childCount", -1));
            var pager = phone.Find<ViewPager>("home_pager_childs");
            Assert.Equal(count > 0 ? ViewStates.Visible : ViewStates.Gone, pager.Visibility);
            Assert.Equal(count, pager.Adapter.Count);
            Assert.Equal(count, pager.ChildCount);
        }

        [Fact]
        public void ThanksDialogSharesTheStoreAddressAndRatesInTheMarket()
        {
            var phone = Start(null);
            phone.Menu("action_share_app");
            phone.Tap("share_app");
            phone.Tap("rate_app");
            Assert.Equal(new[]
            {
                "android.intent.action.SEND type=text/plain TEXT=\"Try this family tree app: http://play.google.com/store/apps/details?id=com.drevo\"",
                "android.intent.action.VIEW data=market://details?id=com.drevo"
            }, phone.Intents);
        }

        [Fact]
        public void ContactOpensAMailChooserWithSubjectAndBody()
        {
            var phone = Start(null);
            phone.Menu("action_contact_dev");
            Assert.Equal("android.intent.action.CHOOSER INTENT=[android.intent.action.SENDTO data=mailto:feedback@example.com SUBJECT=\"Feedback\" TEXT=\"Hello,\"] TITLE=\"Send email\"", phone.Intents.Single());
        }

        [Fact]
        public void TappingAPhotoOpensTheProfileAndHoldsTouchesTillHomeResumes()
        {
            var phone = Start(() => PersonManager.SavePerson(new Person { imageID = 22, FirstName = "anna", LastName = "petrova" }));
            var home = (HomeScreen)phone.Top;
            phone.Tap("iv_22");
            Assert.IsType<PersonDetailsScreen>(phone.Top);
            Assert.Equal("Anna Petrova", phone.Find<TextView>("text1").Text);
            Assert.Equal("mother", phone.Find<TextView>("text2").Text);
            Assert.Contains("tabs: [Personal] | Events | Gallery", phone.Screen());
            Assert.False(home.EnableTouches);

            phone.Back();
            Assert.Same(home, phone.Top);
            Assert.True(home.EnableTouches);
            Assert.Equal(ViewStates.Gone, home.loading.Visibility);
        }

        [Theory]
        [InlineData("iv_101", "0", "Petya Li", "my child")]
        [InlineData("germa_wife", "1", "", "husband")]
        [InlineData("germa_wife", "2", "", "wife")]
        public void ChildPageAndSpouseOpenTheirRelative(string view, string spouse, string title, string relation)
        {
            var phone = Start(() => PersonManager.SavePerson(new Person { imageID = 101, FirstName = "petya", LastName = "li" }), "childCount", "2", "spouse", spouse);
            phone.Tap(view);
            Assert.IsType<PersonDetailsScreen>(phone.Top);
            Assert.Equal(title, phone.Find<TextView>("text1").Text);
            Assert.Equal(relation, phone.Find<TextView>("text2").Text);
        }
    }
}
