using System;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Drevo.Managers;
using Android.Content;
using Java.IO;
using Android.Provider;
using Android.Graphics.Drawables;
namespace Drevo
{
    public class MyTwoDigitFormatter : Java.Lang.Object, NumberPicker.IFormatter
    {
        public string Format(int value)
        {
            return String.Format("{0:D2}", value);
        }
    }
    public class EditDialog : DialogFragment
    {
        protected string picStorage = FileManager.DrevoPicStorage;
        int id_to_show;
        int saveType;
        protected Button okDial;
        protected Button useGallery;
        protected Button useCamera;
        protected Person person;
        protected View viewToShow;
        protected EditText lastName;
        protected EditText firstName;
        protected EditText secondName;
        NumberPicker birthDay;
        NumberPicker birthYear;
        NumberPicker birthYear2;
        Spinner birthMonth;
        NumberPicker deathDay;
        NumberPicker deathYear;
        NumberPicker deathYear2;
        Spinner deathMonth;
        protected EditText birthPlace;
        protected PersonDetailsScreen parentActivity;
        protected Photo newPhoto;
        protected int isMe;
        protected string photoLocation;
        Button clearBirth;
        Button clearDeath;
        public static EditDialog newInstance(int elem_id, Person person, int saveType, int isMe)
        {
            EditDialog f = new EditDialog();
            f.person = person;
            f.Arguments = new Bundle();
            f.Arguments.PutInt("elem_id", elem_id);
            f.Arguments.PutInt("saveType", saveType);
            f.Arguments.PutInt("isMe", isMe);
            return f;
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View v = inflater.Inflate(Resource.Layout.edit_dialog, container, false);
            parentActivity = (PersonDetailsScreen)Activity;
            if (person == null)
                person = parentActivity.person;
            id_to_show = Arguments.GetInt("elem_id");
            saveType = Arguments.GetInt("saveType");
            isMe = Arguments.GetInt("isMe");

            firstName = v.FindViewById<EditText>(Resource.Id.fr_edit_firstName);
            lastName = v.FindViewById<EditText>(Resource.Id.fr_edit_lastName);
            secondName = v.FindViewById<EditText>(Resource.Id.fr_edit_secondName);
            birthPlace = v.FindViewById<EditText>(Resource.Id.fr_edit_birth_place);
            clearBirth = v.FindViewById<Button>(Resource.Id.clearBirth);
            clearDeath = v.FindViewById<Button>(Resource.Id.clearDeath);
            var adapter = ArrayAdapter.CreateFromResource(Activity, Resource.Array.months, Android.Resource.Layout.SimpleListItem1);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            deathDay = v.FindViewById<NumberPicker>(Resource.Id.deathDay);
            deathYear = v.FindViewById<NumberPicker>(Resource.Id.deathYear17);
            deathYear2 = v.FindViewById<NumberPicker>(Resource.Id.deathYear17_19);
            deathMonth = v.FindViewById<Spinner>(Resource.Id.deathMonthsList);
            deathDay.MinValue = 0;
            deathDay.MaxValue = 31;
            deathYear.MinValue = 17;
            deathYear.MaxValue = 20;
            deathYear2.MinValue = 0;
            deathYear2.MaxValue = 99;
            deathMonth.Adapter = adapter;

            birthDay = v.FindViewById<NumberPicker>(Resource.Id.birthDay);
            birthYear = v.FindViewById<NumberPicker>(Resource.Id.birthYear17);
            birthYear2 = v.FindViewById<NumberPicker>(Resource.Id.birthYear17_19);
            birthMonth = v.FindViewById<Spinner>(Resource.Id.birthMonthsList);
            birthDay.MinValue = 0;
            birthDay.MaxValue = 31;
            birthYear.MinValue = 17;
            birthYear.MaxValue = 20;
            birthYear2.MinValue = 0;
            birthYear2.MaxValue = 99;

            MyTwoDigitFormatter f = new MyTwoDigitFormatter();
            birthYear2.SetFormatter(f);
            deathYear2.SetFormatter(f);
            birthMonth.Adapter = adapter;


            useGallery = v.FindViewById<Button>(Resource.Id.fr_edit_gallery);
            useCamera = v.FindViewById<Button>(Resource.Id.fr_edit_camera);
            viewToShow = v.FindViewById(id_to_show);
            viewToShow.Visibility = ViewStates.Visible;
            okDial = v.FindViewById<Button>(Resource.Id.fr_edit_ok);
            switch (saveType)
            {
                case 3:
                    v.FindViewById<LinearLayout>(Resource.Id.datesPersonDetails).Visibility = ViewStates.Gone;
                    break;
                case 4:
                    clearBirth.Visibility = ViewStates.Visible;
                    break;
                case 5:
                    clearDeath.Visibility = ViewStates.Visible;
                    break;
            }
            firstName.Text = person.FirstName;
            lastName.Text = person.LastName;
            secondName.Text = person.SecondName;
            SetPickers();
            birthPlace.Text = person.BirthPlace;

            return v;
        }
        public override void OnResume()
        {
            base.OnResume();
            Dialog.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.White));
        }
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnActivityCreated(savedInstanceState);
            useCamera.Click += (object sender, EventArgs e) =>
            {
                TakeAPicture();
            };
            useGallery.Click += (object sender, EventArgs e) =>
            {
                AddPicture();
            };
            okDial.Click += (object sender, EventArgs e) =>
            {
                SavePerson();
                parentActivity.RenderPersonTab();
            };
            clearBirth.Click += (object sender, EventArgs e) =>
            {
                ClearBirthDate();

            };

            clearDeath.Click += (object sender, EventArgs e) =>
            {
                clearDeathDate();

            };
        }
        void ClearBirthDate()
        {
            birthMonth.SetSelection(0);
            birthYear.Value = 20;
            birthYear2.Value = 99;
            birthDay.Value = 0;
            person.BirthDateMask = 4;
            person.BirthDate = new DateTime();
            PersonManager.SavePerson(person);
            Dismiss();
            parentActivity.RenderPersonTab();
        }
        void clearDeathDate()
        {
            deathMonth.SetSelection(0);
            deathYear.Value = 20;
            deathYear2.Value = 99;
            deathDay.Value = 0;
            person.DeathDateMask = 4;
            person.DeathDate = new DateTime();
            PersonManager.SavePerson(person);
            Dismiss();
            parentActivity.RenderPersonTab();
        }

        //gets year / month && and  actual dates from Person
        void SetPickers()
        {
            birthYear.Value = 20;
            birthYear2.Value = 99;
            deathYear.Value = 20;
            deathYear2.Value = 99;
            if (person.BirthDateMask != 4)
            {
                if (person.BirthDateMask == 0)
                {
                    birthDay.Value = person.BirthDate.Day;
                }
                if (person.BirthDateMask == 0 || person.BirthDateMask == 1)
                    birthMonth.SetSelection(person.BirthDate.Month);
                birthYear.Value = person.BirthDate.Year / 100;
                birthYear2.Value = person.BirthDate.Year % 100;
            }
            if (person.DeathDateMask != 4)
            {
                if (person.DeathDateMask == 0)
                {
                    deathDay.Value = person.DeathDate.Day;
                }
                if (person.DeathDateMask == 0 || person.DeathDateMask == 1)
                    deathMonth.SetSelection(person.DeathDate.Month);
                deathYear.Value = person.DeathDate.Year / 100;
                deathYear2.Value = person.DeathDate.Year % 100;
            }
        }

        protected void SavePerson()
        {
            person.LastName = lastName.Text;
            person.FirstName = firstName.Text;
            person.SecondName = secondName.Text;
            if (birthYear.Value != 20 || birthYear2.Value != 99)
            {
                string birthDateString = birthYear.Value.ToString() + String.Format("{0:D2}", birthYear2.Value);
                AndroidViewsHelper.SetDates(Activity, 4, birthDateString, birthMonth.SelectedItemPosition, birthDay.Value.ToString(), null, person);
            }
            if (deathYear.Value != 20 || deathYear2.Value != 99)
            {
                string deathDateString = deathYear.Value.ToString() + String.Format("{0:D2}", deathYear2.Value);
                AndroidViewsHelper.SetDates(Activity, 5, deathDateString, deathMonth.SelectedItemPosition, deathDay.Value.ToString(), null, person);
            }
            if (ValidateDeathDate())
            {
                PersonManager.SavePerson(person);
                this.Dismiss();
            }
        }
        bool ValidateDeathDate()
        {
            bool valid = true;
            DateTime empty = new DateTime();
            if (person.DeathDate != empty && person.BirthDate != empty)
            {
                valid = person.DeathDate >= person.BirthDate;
                if (!valid)
                {
                    Toast.MakeText(Activity, GetString(Resource.String.invalDates), ToastLength.Short).Show();
                }
            }
            return valid;
        }
        private void TakeAPicture()
        {
            var intent = new Intent(MediaStore.ActionImageCapture);
            photoLocation = picStorage + person.imageID + '/' + FileManager.GenRandom(8) + ".jpg";

            FileManager.CheckPathExists(picStorage + person.imageID);
            intent.PutExtra(MediaStore.ExtraOutput, Android.Net.Uri.FromFile(new Java.IO.File(photoLocation)));
            StartActivityForResult(intent, 2);
        }
        protected void AddPicture()
        {
            Intent intent = new Intent(Intent.ActionPick, Android.Provider.MediaStore.Images.Media.ExternalContentUri);
            StartActivityForResult(intent, 0);
        }
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (resultCode == (int)Android.App.Result.Ok && data != null && requestCode == 0)
            {
                Android.Net.Uri selectedImage = data.Data;
                FileManager.filePath = parentActivity.GetPathToImage(selectedImage);
                FileManager.CopyNewPic(person.imageID);
                newPhoto = new Photo();
                photoLocation = FileManager.newPicPath;
                newPhoto.Path = photoLocation;
                performCrop(selectedImage, isMe);
            }
            else if (requestCode == 1 && resultCode == (int)Android.App.Result.Ok)
            {
                string newfilepath = photoLocation.Replace(".jpg", "crop.jpg");
                newPhoto.PathCrop = newfilepath;
                newPhoto.Person_id = person.imageID;
                PhotoManager.SavePhoto(newPhoto);
                person.PicId = newPhoto.ID;
                SavePerson();
                Dismiss();
                parentActivity.ClearCache();
                parentActivity.RenderPersonTab();
            }
            else if (requestCode == 2 && resultCode == (int)Android.App.Result.Ok)
            {
                newPhoto = new Photo();
                newPhoto.Path = photoLocation;
                Android.Net.Uri selectedImage = Android.Net.Uri.FromFile(new Java.IO.File(photoLocation));
                performCrop(selectedImage, isMe);
            }
        }
        private void performCrop(Android.Net.Uri picUri, int isMe = 0)
        {
            try
            {
                Intent cropIntent = new Intent("com.android.camera.action.CROP");
                cropIntent.SetDataAndType(picUri, "image/*");
                cropIntent.PutExtra("crop", "true");
                if (isMe == 1)
                {
                    cropIntent.PutExtra("outputX", 512);
                    cropIntent.PutExtra("aspectX", 1);
                }
                else
                {
                    cropIntent.PutExtra("aspectX", 1);
                    cropIntent.PutExtra("outputX", 512);
                }
                cropIntent.PutExtra("aspectY", 1);
                cropIntent.PutExtra("scale", true);
                cropIntent.PutExtra("outputY", 512);
                cropIntent.PutExtra("scaleUpIfNeeded", true);
                cropIntent.PutExtra("return-data", false);
                cropIntent.PutExtra("output", Android.Net.Uri.FromFile(new Java.IO.File(photoLocation.Replace(".jpg", "crop.jpg"))));
                StartActivityForResult(cropIntent, 1);
            }
            catch
            {
                string errorMessage = GetString(Resource.String.cropFail);
                Toast toast = Toast.MakeText(Activity, errorMessage, ToastLength.Short);
                toast.Show();
            }
        }
    }
}
