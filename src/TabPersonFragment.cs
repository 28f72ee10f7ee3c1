using System;
using System.Text;
using System.Text.RegularExpressions;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using Drevo.Managers;
namespace Drevo
{
    public class TabPersonFragment: Android.Support.V4.App.Fragment
    {
        TextView firstName;
        TextView lastName;
        LinearLayout fioLayout;
        TextView birthDate;
        TextView deathDate;
	public TextView birthPlace;
	SquareImageView personAvatar;
        Person person;
        public CheckBox alive;
        int genderTag;
	public ImageButton gmapsButton;
        View avatarFrame;
        ScrollView sv;
        LinearLayout fioLarge;
        TextView fio;
        int height;
        string locale;
        public static TabPersonFragment newInstance(Person person, int isMe)
        {
            TabPersonFragment f = new TabPersonFragment();
            f.person = person;
            f.genderTag = isMe;
            f.Arguments = new Bundle();
            f.Arguments.PutInt("isMe", isMe);
            return f;
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            if (person == null)
            {
                person = ((PersonDetailsScreen)Activity).person;
                genderTag = Arguments.GetInt("isMe");
            }
            locale = Resources.Configuration.Locale.Language;
            View v = inflater.Inflate(Resource.Layout.frame_person, container, false);
            avatarFrame = v.FindViewById(Resource.Id.fr1);
            firstName = v.FindViewById<TextView>(Resource.Id.fr_firstName);
            lastName = v.FindViewById<TextView>(Resource.Id.fr_lastName);
            birthDate = v.FindViewById<TextView>(Resource.Id.fr_birthDate);
            deathDate = v.FindViewById<TextView>(Resource.Id.fr_deathDate);

            fioLarge = v.FindViewById<LinearLayout>(Resource.Id.fio_large);
            fio = v.FindViewById<TextView>(Resource.Id.fio);
            sv = v.FindViewById<ScrollView>(Resource.Id.main_scroll);
            sv.SmoothScrollingEnabled = true;

            personAvatar = v.FindViewById<SquareImageView>(Resource.Id.person_avatar);
            alive = v.FindViewById<CheckBox>(Resource.Id.isAlive);
            birthPlace = v.FindViewById<TextView>(Resource.Id.fr_birthPlace);
            fioLayout = v.FindViewById<LinearLayout>(Resource.Id.fr_fioLayout);
	    gmapsButton = v.FindViewById<ImageButton>(Resource.Id.gmaps_button);
            DisableShadowsIfless16Api(v.FindViewById<LinearLayout>(Resource.Id.upperTabLayout));
            return v;
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
	    base.OnViewCreated(view, savedInstanceState);

            fio.Click += (object sender, EventArgs e) =>
            {
                if (!person.NoEditProfile)
                    CreateEditDialog(Resource.Id.fr_editLayout, 1);
            };

            firstName.Click += (object sender, EventArgs e) =>
            {
                if (!person.NoEditProfile)
                    CreateEditDialog(Resource.Id.fr_editLayout, 1);
            };

            lastName.Click += (object sender, EventArgs e) =>
            {
                if (!person.NoEditProfile)
                    CreateEditDialog(Resource.Id.fr_editLayout, 1);
            };

            personAvatar.Click += (object sender, EventArgs e) =>
            {
                if (!person.NoEditProfile)
                    CreateEditDialog(Resource.Id.fr_edit_change_photo, 3);
            };

            birthDate.Click += (object sender, EventArgs e) =>
            {
                if (!person.NoEditProfile)
                    CreateEditDialog(Resource.Id.fr_edit_birth, 4);
            };

            deathDate.Click += (object sender, EventArgs e) =>
            {
                if (!person.NoEditProfile)
                    CreateEditDialog(Resource.Id.fr_edit_death, 5);
            };

            alive.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs e) =>
            {
                person.Alive = alive.Checked;
                PersonManager.SavePerson(person);
                RenderData();
            };
	    gmapsButton.Click += (object sender, EventArgs e) =>
            {
                if (ActivityHelper.IsInternetAvailable(Activity))
                {
                    //Open maps screen
                    Intent i = new Intent(Activity, typeof(Maps));
                    i.PutExtra("marker", person.BirthPlace);
                    i.PutExtra("person_id", person.ID);
                    i.PutExtra("subtitle", PersonDetailsScreen.pds.ABSubtitle.Text);
                    StartActivityForResult(i, 1);
                }
                else
                {
                    Toast.MakeText(Activity, Resource.String.no_internet, ToastLength.Short).Show();

                }
            };
            RenderData();
            ScrollToTop();
            personAvatar.ViewTreeObserver.GlobalLayout += (object sender, EventArgs e) =>
            {
                alive.ViewTreeObserver.GlobalLayout += (object sender2, EventArgs e2) =>
                {
                    float localDensity = Resources.DisplayMetrics.Density;
                    height = (int)(personAvatar.Width - (localDensity * 40.0f) + 0.5f);
                    avatarFrame.LayoutParameters.Height = height;
                    alive.Visibility = ViewStates.Visible;
                };
            };
        }
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (data != null)
            {
                person.BirthPlace = data.GetStringExtra("coord") + "&&" + data.GetStringExtra("title");
                PersonManager.SavePerson(person);
                RenderData();
            }


        }

        public void ScrollToTop()
        {
            sv.ScrollTo(0, 0);
            sv.SmoothScrollTo(0, 0);
        }
        public void RenderData()
        {
            lastName.Text = person.LastName;
            if (!string.IsNullOrEmpty(person.FirstName))
                firstName.Text = person.FirstName + ' ' + person.SecondName;
            else
                firstName.Text = "";
            if (string.IsNullOrEmpty(person.LastName) && string.IsNullOrEmpty(person.FirstName))
            {
                fio.Visibility = ViewStates.Visible;
                fioLarge.Visibility = ViewStates.Gone;
            }
            else
            {
                fioLarge.Visibility = ViewStates.Visible;
                fio.Visibility = ViewStates.Gone;
            }
            switch (person.BirthPlace)
            {
                case null:
                    birthPlace.Text = "";
                    break;
                case "":
                    person.BirthPlace = null;
                    PersonManager.SavePerson(person);
                    birthPlace.Text = "";
                    break;
                case "&&":
                    birthPlace.Text = " ";
		    break;
                default:
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat("{0}:\n{1}", GetString(Resource.String.AddressBirth), Regex.Split(person.BirthPlace, "&&")[1]);
                    birthPlace.Text = sb.ToString();
		    break;
            }
            if (person.Alive)
            {
                alive.Checked = true;
                deathDate.Visibility = ViewStates.Gone;
            }
            else
            {
                alive.Checked = false;
                deathDate.Visibility = ViewStates.Visible;
            }
            birthDate.Text = ActivityHelper.FormatBymask(person.BirthDate, person.BirthDateMask, "", locale);
            deathDate.Text = ActivityHelper.FormatBymask(person.DeathDate, person.DeathDateMask, "", locale);

            Photo photo = PhotoManager.GetPhoto(person.PicId);
            if (photo != null)
            {
                personAvatar.SetImageDrawable(null);
                personAvatar.SetPadding(0, 0, 0, 0);
                PhotoManager.LoadFileAsyncImage(Activity, photo.PathCrop, personAvatar, 1, true);

            }
            else
            {
                personAvatar.SetPadding(10, 10, 10, 10);
                switch (genderTag)
                {
                    case 1:
                        PhotoManager.LoadResAsyncImage(Activity, Resource.Drawable.user_male, personAvatar);
                        break;
                    case 0:
                        PhotoManager.LoadResAsyncImage(Activity, Resource.Drawable.user_female, personAvatar);
                        break;
                    case 2:
                        PhotoManager.LoadResAsyncImage(Activity, Resource.Drawable.user, personAvatar);
                        break;
                    case 3:
                        PhotoManager.LoadResAsyncImage(Activity, Resource.Drawable.icon20, personAvatar);
                        break;
                }
            }
        }
        void CreateEditDialog(int resID, int saveType)
        {
            FragmentTransaction ft = Activity.SupportFragmentManager.BeginTransaction();
            DialogFragment newFragment = EditDialog.newInstance(resID, person, saveType, genderTag);
            newFragment.Show(ft, "dial");
        }
        void DisableShadowsIfless16Api(LinearLayout ll)
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.JellyBeanMr1)
            {
                ll.Background = null;
            }
        }
    }
}
