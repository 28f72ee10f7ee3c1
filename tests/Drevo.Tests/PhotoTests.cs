using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Graphics;
using Android.Widget;
using Drevo.Managers;
using Xunit;

namespace Drevo.Tests
{
    public class PhotoTests
    {
        static Android.Device.Phone Gallery(params Photo[] photos)
        {
            var phone = TestPhone.New();
            PersonManager.SavePerson(new Person { imageID = 21, FirstName = "Ivan" });
            foreach (var photo in photos)
            {
                photo.Person_id = 21;
                PhotoManager.SavePhoto(photo);
            }
            phone.SetPreference("firstLaunch", "false");
            phone.Launch();
            phone.Tap("iv_21");
            phone.Tab(2);
            return phone;
        }

        static bool Upright(Android.Device.Phone phone, string file)
        {
            var size = Regex.Match(phone.Screen(), "img=" + System.IO.Path.GetFileName(file) + @" (\d+)x(\d+)").Groups;
            return int.Parse(size[2].Value) > int.Parse(size[1].Value);
        }

        [Fact]
        public void PhotoFromTheGalleryIsCopiedCroppedAndShownAsAvatar()
        {
            var phone = TestPhone.Started();
            phone.Tap("iv_21");
            phone.Tap("person_avatar");
            phone.Tap("fr_edit_gallery");
            phone.Answer(TestPhone.Picture("face.jpg", 800, 600));
            phone.Answer(null);
            var photo = PhotoManager.GetPhotos(21).Single();
            Assert.Equal(photo.ID, PersonManager.GetPerson(21).PicId);
            Assert.StartsWith(FileManager.DrevoPicStorage + "21/", photo.Path);
            Assert.Equal(800, BitmapFactory.DecodeFile(photo.Path).Width);
            Assert.Equal(photo.Path.Replace(".jpg", "crop.jpg"), photo.PathCrop);
            Assert.Equal(512, BitmapFactory.DecodeFile(photo.PathCrop).Height);
            Assert.Null(phone.TopDialog);
            Assert.Contains("img=" + System.IO.Path.GetFileName(photo.PathCrop) + " 512x512", phone.Screen());
        }

        [Fact]
        public void CancelledGalleryKeepsNothingAndTheCameraPhotoIsCroppedToo()
        {
            var phone = TestPhone.Started();
            phone.Tap("iv_22");
            phone.Tap("person_avatar");
            phone.Tap("fr_edit_gallery");
            phone.Answer(null);
            Assert.Empty(PhotoManager.GetPhotos());
            phone.Tap("fr_edit_camera");
            phone.Answer(TestPhone.Picture("shot.jpg", 300, 400));
            phone.Answer(null);
            var photo = PhotoManager.GetPhotos(22).Single();
            Assert.Equal(photo.ID, PersonManager.GetPerson(22).PicId);
            Assert.StartsWith(FileManager.DrevoPicStorage + "22/", photo.Path);
            Assert.Equal(400, BitmapFactory.DecodeFile(photo.Path).Height);
            Assert.Equal(512, BitmapFactory.DecodeFile(photo.PathCrop).Width);
        }

        [Fact]
        public void GalleryTabAddsPhotosAndDeletesOneOnLongPress()
        {
            var phone = Gallery();
            phone.Tap("imageButton1");
            phone.Answer(TestPhone.Picture("a.jpg", 100, 100));
            phone.Tap("imageButton2");
            phone.Answer(TestPhone.Picture("b.png", 100, 100));
            var photos = PhotoManager.GetPhotos(21);
            Assert.Equal(2, photos.Count);
            Assert.All(photos, p => Assert.True(File.Exists(p.Path)));
            Assert.Equal(2, phone.Find<GridView>("gridView").ChildCount);
            Assert.Contains("image ImageView img=" + System.IO.Path.GetFileName(photos[1].Path), phone.Screen());
            phone.Row("gridView", 0, true);
            phone.Menu("menu_delete_photo");
            Assert.False(File.Exists(photos[0].Path));
            Assert.Equal(photos[1].ID, PhotoManager.GetPhotos(21).Single().ID);
            Assert.Equal(1, phone.Find<GridView>("gridView").ChildCount);
        }

        [Fact]
        public void GalleryOfAPersonNotSavedAsksToSaveFirst()
        {
            var phone = TestPhone.Started();
            phone.Tap("iv_22");
            phone.Tab(2);
            phone.Tap("imageButton1");
            phone.Tap("imageButton2");
            Assert.Equal(new[] { "Save the profile first", "Save the profile first" }, phone.Toasts);
            Assert.DoesNotContain("waiting", phone.Screen());
        }

        [Fact]
        public void ViewerCountsPagesAndSavesTheDescription()
        {
            var first = new Photo { Path = TestPhone.Picture("1.jpg", 60, 40), Description = "Dacha" };
            var second = new Photo { Path = TestPhone.Picture("2.jpg", 60, 40) };
            var phone = Gallery(first, second);
            phone.Row("gridView", 1);
            Assert.Equal("2 of 2", phone.Find<TextView>("imgstttext").Text);
            phone.Tap("operateEdit");
            phone.Type("textNoteEdit", "At the sea");
            phone.Tap("operateOk");
            Assert.Equal("At the sea", PhotoManager.GetPhoto(second.ID).Description);
            Assert.Equal("At the sea", phone.Find<TextView>("textNoteShow").Text);
            phone.Swipe("ViewPager", 0);
            Assert.Equal("1 of 2", phone.Find<TextView>("imgstttext").Text);
            Assert.Equal("Dacha", phone.Find<TextView>("textNoteShow").Text);
        }

        [Fact]
        public void RotateTurnsTheImageAndTheExifOrientationTurnsItMore()
        {
            var plain = TestPhone.Picture("plain.jpg", 200, 100);
            var turned = System.IO.Path.ChangeExtension(plain, ".exif.jpg");
            var jpeg = File.ReadAllBytes(plain);
            byte[] exif = { 0xFF, 0xE1, 0, 34, (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0, (byte)'M', (byte)'M', 0, 42, 0, 0, 0, 8, 0, 1, 1, 0x12, 0, 3, 0, 0, 0, 1, 0, 6, 0, 0, 0, 0, 0, 0 };
            File.WriteAllBytes(turned, jpeg.Take(2).Concat(exif).Concat(jpeg.Skip(2)).ToArray());
            var left = System.IO.Path.ChangeExtension(plain, ".exif8.jpg");
            exif[29] = 8;
            File.WriteAllBytes(left, jpeg.Take(2).Concat(exif).Concat(jpeg.Skip(2)).ToArray());
            var phone = Gallery(new Photo { Path = plain }, new Photo { Path = turned }, new Photo { Path = left });
            phone.Row("gridView", 0);
            phone.Tap("imgbtn_rotate");
            Assert.True(Upright(phone, plain));
            phone.Tap("imgbtn_rotate");
            Assert.False(Upright(phone, plain));
            phone.Swipe("ViewPager", 1);
            Assert.True(Upright(phone, turned));
            phone.Tap("imgbtn_rotate");
            Assert.False(Upright(phone, turned));
            phone.Swipe("ViewPager", 2);
            Assert.True(Upright(phone, left));
            phone.Tap("imgbtn_rotate");
            Assert.False(Upright(phone, left));
        }

        [Fact]
        public void ShareSendsTheImageAsJpegWithTheText()
        {
            var phone = Gallery(new Photo { Path = TestPhone.Picture("s.png", 70, 50), Description = "Dacha" });
            phone.Row("gridView", 0);
            phone.Tap("imgbtn_share");
            var file = System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "tempPicName.jpg");
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(file).Take(2));
            Assert.Equal(70, BitmapFactory.DecodeFile(file).Width);
            var intent = phone.Intents.Last();
            Assert.StartsWith("android.intent.action.CHOOSER INTENT=[android.intent.action.SEND type=image/*", intent);
            Assert.Contains("Ivan", intent);
            Assert.Contains("Dacha", intent);
            Assert.Contains("STREAM=\"file://" + file + "\"", intent);
        }

        [Fact]
        public void DecodingSamplesLargePicturesDownByPowersOfTwo()
        {
            var path = TestPhone.Picture("large.jpg", 2000, 1000);
            var small = PhotoManager.decodeSampledBitmapFromFile(path, 100, 100);
            Assert.Equal((250, 125), (small.Width, small.Height));
            var fallback = PhotoManager.decodeSampledBitmapFromFile(path, 3, 3);
            Assert.Equal((1000, 500), (fallback.Width, fallback.Height));
            Assert.Equal(2000, PhotoManager.decodeSampledBitmapFromFile(path, 1000, 1000).Width);
            Assert.Null(PhotoManager.decodeSampledBitmapFromFile(path + ".missing", 100, 100));
        }
    }
}
