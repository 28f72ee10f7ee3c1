/*
 * Builds the home screen: the user's photo with an optional spouse photo beside it, and a
 * horizontal pager of children's photos whose count and spouse side come from shared preferences.
 * OnCreate reads those preferences once, sizes the frame and pager from the screen width, collects
 * the layout's image views and hands them to RelativesPicsOperate for touch handling and avatar
 * loading. Menu dialogs write new values to preferences and call RestartAc, because the layout is
 * only built in OnCreate. The static hsObj lets the pager adapter reach this activity's screen
 * size, counts and picture helper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using DialogFragment = Android.App.DialogFragment;
using Drevo.Managers;
using Java.IO;

namespace Drevo
{
    [Activity(NoHistory = false, ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop)]
    public class HomeScreen : Activity
    {
        /// <summary>
        /// Holds one page per child. It is sized in BuildGermaFrame and gets a new adapter on every
        /// resume.
        /// </summary>
        private ViewPager pager;
        /// <summary>
        /// Loading overlay. It is public and hidden again on every OnResume.
        /// </summary>
        public RelativeLayout loading;
        private LinearLayout viewsContainer;
        private ScrollView scroll;
        private FrameLayout hint;
        private TextView title;
        /// <summary>
        /// Read from the "childCount" preference in InitHSFields. It sets the pager's page count
        /// and is only reloaded when the activity is recreated.
        /// </summary>
        private int childCount;
        /// <summary>
        /// One of the SPOUSE values, read from the "spouse" preference and used by BuildGermaFrame
        /// to place the spouse photo.
        /// </summary>
        private int spouse;
        /// <summary>
        /// Image views found in viewsContainer by FindAllImageViews. They get the shadow and touch
        /// setup, and their avatars are refreshed in OnResume.
        /// </summary>
        private List<ImageView> list = new List<ImageView>();
        /// <summary>
        /// Set first in OnCreate, because PagerAdapter1 and its pages read the child count, screen
        /// size and pics through this reference.
        /// </summary>
        public static HomeScreen hsObj;
        private RelativesPicsOperate pics;

        protected override void OnCreate(Bundle bundle)
        {
            // The order below matters. InitHSFields must load the views and preferences before
            // ChildrenVisibility and BuildGermaFrame use them. pics must exist before pager pages
            // are created, and the list must be filled before shadows and events are applied to
            // it.
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.HomeScreen);
            hsObj = this;
            ConfigActionBar();
            InitHSFields();

            scroll.RequestDisallowInterceptTouchEvent(true);
            pics = new RelativesPicsOperate(hsObj);

            pics.SetImgEnabled(scroll, pager);

            ChildrenVisibility();
            BuildGermaFrame();
            FindAllImageViews();

            DisableShadowsIfless16Api();
            pics.SetImagesEvents(list);
            
            InitHint();

            GermaPhotoSquarizer();
        }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
            // Dismissing the hint restores the main content that InitHSFields and InitHint had
            // hidden.
            FindViewById<Button>(Resource.Id.hint_got_it_button).Click += delegate
            {
                hint.Visibility = ViewStates.Gone;
                viewsContainer.Visibility = ViewStates.Visible;
            };
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater inflater = this.MenuInflater;
            inflater.Inflate(Resource.Menu.Home, menu);
            // Returning true makes the inflated menu visible.
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_share_app:
                    var thdialog = new Thanksdialog(PackageName);
                    thdialog.Show(FragmentManager, "thanks");
                    return true;
                case Resource.Id.action_settings:
                    Intent intent = new Intent(this, typeof (Config));
                    this.StartActivity(intent);
                    return true;
                case Resource.Id.action_contact_dev:
                    // ActionSendto with a mailto URI limits the handlers to email apps. The
                    // chooser lets the user pick one.
                    Intent i = new Intent(Intent.ActionSendto);
                    i.SetData(Android.Net.Uri.FromParts("mailto", GetString(Resource.String.pref_feedback_email), null));
                    i.PutExtra(Intent.ExtraSubject, GetString(Resource.String.contact_email_subj));
                    i.PutExtra(Intent.ExtraText, GetString(Resource.String.contact_email_body));
                    this.StartActivity(Intent.CreateChooser(i, GetString(Resource.String.contact_email_title)));
                    return true;
                case Resource.Id.action_go_to_relatives:
                    Intent geshwisterIntent = new Intent(this, typeof(Geshwister));
                    this.StartActivity(geshwisterIntent);
                    return true;
                case Resource.Id.action_dialog_spouse:
                    var dialogspouse = new DialogSpouse(this);
                    dialogspouse.Show(FragmentManager, "spouse");
                    return true;
                case Resource.Id.action_dialog_children:
                    var dialog = new ChildrenCountDialog(this);
                    dialog.Show(FragmentManager, "childrenCount");
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            // With LaunchMode SingleTop, a new launch reuses this instance. Storing the intent
            // keeps RestartAc relaunching with the latest one.
            Intent = intent;
        }

        #region Methods
        protected override void OnResume()
        {
            base.OnResume();

            // Touches and the loading overlay are reset on every resume, so a return to this
            // screen never stays blocked.
            loading.Visibility = ViewStates.Gone;
            EnableTouches = true;
            // A fresh adapter re-reads the children from PersonManager. Photos changed on other
            // screens then show up without recreating the activity.
            pager.Adapter = new PagerAdapter1();
            pics.UpdateAvasById(list);

            int refreshTest = PreferenceManager.GetDefaultSharedPreferences(this).GetInt("refresh_home", 0);
            // A stored value of 1 forces a full rebuild through RestartAc, which also clears the
            // flag back to 0 so this check does not loop.
            if (refreshTest == 1)
            {
                RestartAc();
            }
        }

        #region Android Widget Dialogs
        /// <summary>
        /// Lets the user choose 0 to 10 children. The choice is saved to "childCount" and the
        /// activity restarts so the pager is rebuilt with that many pages.
        /// </summary>
        public class ChildrenCountDialog : DialogFragment
        {

            private HomeScreen ac;

            public ChildrenCountDialog()
            {
            }

            public ChildrenCountDialog(HomeScreen ac)
            {
                this.ac = ac;
            }
            public override Dialog OnCreateDialog(Bundle savedInstanceState)
            {
                if (ac == null)
                    ac = (HomeScreen)Activity;
                AlertDialog.Builder builder = new AlertDialog.Builder(this.Activity);
                LayoutInflater inflater = this.Activity.LayoutInflater;
                View v = inflater.Inflate(Resource.Layout.Children_Count, null);
                var ChildrenCount = v.FindViewById<NumberPicker>(Resource.Id.spouse_relationship);
                ChildrenCount.MaxValue = 10;
                ChildrenCount.MinValue = 0;
                var BtnOk = v.FindViewById<Button>(Resource.Id.spouse_ok);
                // The picker starts at the stored count, or 0 if none is stored.
                ChildrenCount.Value = PreferenceManager.GetDefaultSharedPreferences(ac)
                        .GetInt("childCount", 0);

                AndroidViewsHelper.SetNumberPickerTextColor(ChildrenCount, Color.Black);
                BtnOk.Click += delegate
                {
                    PreferenceManager.GetDefaultSharedPreferences(ac)
                        .Edit()
                        .PutInt("childCount", ChildrenCount.Value)
                        .Apply();
                    Dismiss();
                    // A restart is needed because childCount is only read in OnCreate.
                    ac.RestartAc();
                };
                builder.SetView(v);
                return builder.Create();
            }
        }
        /// <summary>
        /// Chooses no spouse, a husband or a wife. Each radio change is written to "spouse" at
        /// once, and OK restarts the activity so BuildGermaFrame applies it.
        /// </summary>
        public class DialogSpouse : DialogFragment
        {
            private HomeScreen ac;

            public DialogSpouse()
            {
            }

            public DialogSpouse(HomeScreen ac)
            {
                this.ac = ac;
            }

            public override Dialog OnCreateDialog(Bundle savedInstanceState)
            {
                if (ac == null)
                    ac = (HomeScreen)Activity;
                AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
                LayoutInflater inflater = Activity.LayoutInflater;
                View v = inflater.Inflate(Resource.Layout.Spouse, null);
                var BtnOk = v.FindViewById<Button>(Resource.Id.spouse_ok);
                var spouse = v.FindViewById<RadioGroup>(Resource.Id.RadioGroupID);
                var currentSpouse = PreferenceManager.GetDefaultSharedPreferences(ac)
                        .GetInt("spouse", (int)SPOUSE.N);
                // Checks the radio button matching the stored value. Any value other than the
                // three SPOUSE cases leaves nothing checked.
                switch (currentSpouse)
                {
                    case (int)SPOUSE.N:
                        spouse.Check(Resource.Id.rbN);
                        break;
                    case (int)SPOUSE.MALE:
                        spouse.Check(Resource.Id.rbHusband);
                        break;
                    case (int)SPOUSE.FEMALE:
                        spouse.Check(Resource.Id.rbWife);
                        break;
                }
                spouse.CheckedChange += (sender, e) =>
                {
                    PreferenceManager.GetDefaultSharedPreferences(ac)
                        .Edit()
                        .PutInt("spouse", short.Parse(v.FindViewById<RadioButton>(e.CheckedId)
                            .Tag.ToString()))
                        .Apply();
                };
                BtnOk.Click += delegate
                {
                    Dismiss();
                    ac.RestartAc();
                };
                builder.SetView(v);
                return builder.Create();
            }
        }

        #endregion
        /// <summary>
        /// Offers sharing and rating of the app. It keeps the package name passed in for building
        /// the store address.
        /// </summary>
        public class Thanksdialog : DialogFragment
        {
            string packageName;

            public Thanksdialog()
            {
            }

            public Thanksdialog(string packageName)
            {
                Arguments = new Bundle();
                Arguments.PutString("packageName", packageName);
            }

            public override Dialog OnCreateDialog(Bundle savedInstanceState)
            {
                packageName = Arguments.GetString("packageName");
                AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
                LayoutInflater inflater = Activity.LayoutInflater;
                View view = inflater.Inflate(Resource.Layout.Thanks_dialog, null);
                var btnshareapp = view.FindViewById<Button>(Resource.Id.share_app);
                btnshareapp.Click += delegate
                {
                    var intent = new Intent(); 
                    // Sends plain text built from the thanks_choose_title format string and the
                    // store page address, so any text-sharing app can take it.
                    intent.SetAction(Intent.ActionSend); 
                    intent.PutExtra(Intent.ExtraText, String.Format(Resources.GetString(Resource.String.thanks_choose_title), "http://play.google.com/store/apps/details?id=com.drevo"));
                    intent.SetType("text/plain");
                    StartActivity(intent); 
                };
                var btnrateapp = view.FindViewById<Button>(Resource.Id.rate_app);
                btnrateapp.Click += delegate
                {
                    try
                    {
                        // The market scheme opens an installed store app. If no app handles it,
                        // the catch falls back to the store web page over https.
                        StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + packageName)));
                    }
                    catch (ActivityNotFoundException)
                    {
                        StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=" + packageName)));
                    }
                };
                builder.SetView(view);
                return builder.Create();
            }
        }

        // for childs
        public class PagerAdapter1 : PagerAdapter
        {
            /// <summary>
            /// Slot i holds the child whose ID is 100 + i. Slots with no matching child stay null
            /// and later show the anonymous image.
            /// </summary>
            private Person[] children;

            public PagerAdapter1()
            {
                children = new Person[HomeScreen.hsObj.childCount];
                foreach (var person in PersonManager.GetChildren())
                {
                    // Only IDs below 100 + childCount are kept. For example, with childCount 3,
                    // IDs 100 to 102 fill slots 0 to 2 and ID 105 is skipped.
                    if (person.ID - 100 < HomeScreen.hsObj.childCount)
                    {
                        children[person.ID - 100] = person;
                    }
                }
            }

            public override int GetItemPosition(Java.Lang.Object objectValue)
            {
                // PositionNone makes the pager treat every page as changed and recreate all of
                // them when notified.
                return PositionNone;
            }

            public override int Count
            {
                get { return HomeScreen.hsObj.childCount; }
            }

            public override bool IsViewFromObject(View view, Java.Lang.Object @object)
            {
                return view == @object;
            }

            public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
            {
                // Each page is created in code. Its shadow background is added only above API 17,
                // matching the removal in DisableShadowsIfless16Api.
                var imageView = new SquareImageView2(HomeScreen.hsObj);
                imageView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                imageView.SetScaleType(ImageView.ScaleType.FitCenter);
                if (Build.VERSION.SdkInt > BuildVersionCodes.JellyBeanMr1)
                    imageView.Background = ContextCompat.GetDrawable(HomeScreen.hsObj, Resource.Drawable.photo_shadow);
                imageView.CropToPadding = true;
                imageView.SetAdjustViewBounds(true);
                int padding = (int)HomeScreen.hsObj.ScreenDensity;
                // The padding is one density unit on the top and left and four on the right and
                // bottom, leaving room for the shadow. For example, density 3 gives 3, 3, 12 and
                // 12 px.
                imageView.SetPadding(padding, padding, padding * 4, padding * 4);

                // The picker allows at most 10 children, so positions run 0 to 9. The tag then
                // reads as 100 + position: position 4 gives "iv_104", the same number as that
                // slot's child ID.
                imageView.Tag = string.Format("iv_10{0}", position);
                Photo photo = null;
                if (children[position] != null)
                    photo = PhotoManager.GetPhoto(children[position].PicId);
                if (photo != null)
                {
                    PhotoManager.LoadFileAsyncImage(HomeScreen.hsObj, photo.PathCrop, imageView, 1, false);
                }
                else
                {
                    HomeScreen.hsObj.pics.SetAnonymImage(imageView);
                }

                int childPadSmall = 0;

                // Pager pages are not in list, because FindImageViews does not descend into the
                // ViewPager. Their events are attached here one by one instead.
                HomeScreen.hsObj.pics.SetImageEvents(imageView);

                if (HomeScreen.hsObj.childCount == 1)
                {
                    // A single child is centred with equal side padding. For example, a width of
                    // 1080 px gives 342 px on each side.
                    childPadSmall = (int)(HomeScreen.hsObj.ScreenWidth / 3.15);
                    container.SetPadding(childPadSmall, 0, childPadSmall, 0);
                }
                else if (HomeScreen.hsObj.childCount == 2)
                {
                    // Two children get a left inset only. A width of 1080 px gives 113 px.
                    childPadSmall = (int)(HomeScreen.hsObj.ScreenWidth / 9.5);
                    container.SetPadding(childPadSmall, 0, 0, 0);
                }
                else if (HomeScreen.hsObj.childCount > 2)
                {
                    // Three or more children get a fixed 16 dp left inset, for example 48 px at
                    // density 3.
                    childPadSmall = (int)(HomeScreen.hsObj.ScreenDensity * 16);
                    container.SetPadding(childPadSmall, 0, 0, 0);
                }

                container.AddView(imageView);
                return imageView;
            }

            public override float GetPageWidth(int position)
            {
                float fraction;

                // Page width is a fraction of the pager. One child fills it, two share it, and
                // three or more use 0.43 each, so a third photo is partly visible and hints that
                // the row scrolls.
                switch (Count)
                {
                    case 1:
                        fraction = 1f;
                        break;

                    case 2:
                        fraction = 0.5f;
                        break;

                    default:
                        fraction = 0.43f;
                        break;
                }
                return fraction;
            }

            public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
            {
                container.RemoveView((View)@object);
            }
        }

        /// <summary>
        /// While false, DispatchTouchEvent drops every touch on this activity. OnResume sets it
        /// back to true.
        /// </summary>
        public bool EnableTouches
        {
            get
            {
                return _enableTouches;
            }

            set
            {
                _enableTouches = value;
            }
        }
        private bool _enableTouches = true;

        // Dispatch onTouch event
        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            if (_enableTouches)
            {
                // Proceed with event as per normal
                return base.DispatchTouchEvent(ev);
            }
            // Only reached when touches are disabled. Returning false consumes nothing, and the
            // event goes no further.
            return _enableTouches;
        }

        // GermaFrame sets 1:1 ratio
        private void GermaPhotoSquarizer()
        {
            // Takes the GERMA photos that have a crop path. If there are none, photos is null and
            // nothing runs.
            List<Photo> germa = PhotoManager.GetPhotos((int)CODES.GERMA);

            IEnumerable<Photo> photos = germa.Count != 0 ? germa.Where(ph => !string.IsNullOrEmpty(ph.PathCrop)) : null;

            if (photos != null)
            {
                foreach (Photo ph in photos)
                {
                    var path = ph.PathCrop;
                    Drawable d = Drawable.CreateFromPath(path);

                    // Only non-square images are rewritten. The centred square, with a side of the
                    // shorter edge, is cut from the bitmap. The original file is deleted and
                    // replaced with a JPEG at quality 100 at the same path.
                    if (d.IntrinsicWidth != d.IntrinsicHeight)
                    {
                        int side = Math.Min(d.IntrinsicWidth, d.IntrinsicHeight);
                        Bitmap bm = Bitmap.CreateBitmap(((BitmapDrawable)d).Bitmap,
                    (d.IntrinsicWidth - side) / 2, (d.IntrinsicHeight - side) / 2, side, side);


                        System.IO.File.Delete(path);

                        FileStream outs = new FileStream(path, FileMode.Create);
                        bm.Compress(Bitmap.CompressFormat.Jpeg, 100, outs);
                        outs.Flush();
                        outs.Close();
                        d.Dispose();
                    }
                }
            }
        }

        private void InitHint()
        {
            var isFirstLaunch = PreferenceManager.GetDefaultSharedPreferences(this)
                        .GetBoolean("firstLaunch", true);

            // The hint shows when the flag is missing or still true. The flag is cleared right
            // away, so the hint appears on one launch only, even if "Got it" is never tapped.
            if (isFirstLaunch)
            {
                hint.Visibility = ViewStates.Visible;
                viewsContainer.Visibility = ViewStates.Gone;

                var outside_tap = hint.FindViewById<ImageView>(Resource.Id.scribble_gesture);
                // Russian locales get a separate gesture image. Every other language uses the
                // default one.
                if (this.Resources.Configuration.Locale.Language == "ru")
                {
                    outside_tap.SetImageResource(Resource.Drawable.tapus_ru);
                }
                else
                {
                    outside_tap.SetImageResource(Resource.Drawable.tapus);
                }

                PreferenceManager.GetDefaultSharedPreferences(this).Edit()
                .PutBoolean("firstLaunch", false)
                .Apply();
            }
        }
        private void ChildrenVisibility()
        {
            // With no children the pager is hidden and gets no adapter until OnResume sets one.
            if (childCount > 0)
            {
                pager.Visibility = ViewStates.Visible;
                pager.Adapter = new PagerAdapter1();
            }
            else
            {
                pager.Visibility = ViewStates.Gone;
            }
        }
        private void BuildGermaFrame()
        {
            // The pager is half the screen width minus 50 dp, and the frame is half the width plus
            // 1. For example, 1080 px at density 3 gives a 390 px pager and a 541 px frame.
            pager.LayoutParameters.Height = (int)(ScreenWidth / 2 - 50 * ScreenDensity);
            FindViewById<FrameLayout>(Resource.Id.germa_frame).LayoutParameters.Height = ScreenWidth / 2 + 1;

            // The spouse photo is about two sevenths of the screen width. For 1080 px, that is 309
            // px wide, with a 352 px margin (309 × 1.14).
            int spouseWidth = (int)((ScreenWidth / 3.5) + 1);
            var spouseLay = FindViewById<SquareImageView>(Resource.Id.germa_wife);
            spouseLay.LayoutParameters.Width = spouseWidth;
            var lp = (FrameLayout.LayoutParams)spouseLay.LayoutParameters;
            // A wife is offset by a left margin and a husband by a right margin. With SPOUSE.N,
            // neither branch runs and the view keeps its layout visibility.
            if (spouse == (int)SPOUSE.FEMALE)
            {
                lp.LeftMargin = (int)(spouseWidth * 1.14);
                spouseLay.Visibility = ViewStates.Visible;
                spouseLay.Tag = "female";
            }
            else if (spouse == (int)SPOUSE.MALE)
            {
                lp.RightMargin = (int)(spouseWidth * 1.14);
                spouseLay.Visibility = ViewStates.Visible;
                spouseLay.Tag = "male";
            }
            spouseLay.LayoutParameters = lp;
        }
        private void InitHSFields()
        {
            scroll = FindViewById<ScrollView>(Resource.Id.home_scroll);
            hint = FindViewById<FrameLayout>(Resource.Id.hint_frame);
            loading = FindViewById<RelativeLayout>(Resource.Id.home_loading_holder);
            viewsContainer = FindViewById<LinearLayout>(Resource.Id.views_container);
            pager = FindViewById<ViewPager>(Resource.Id.home_pager_childs);
            childCount = PreferenceManager.GetDefaultSharedPreferences(this)
                        .GetInt("childCount", 0);

            spouse = PreferenceManager.GetDefaultSharedPreferences(this)
                        .GetInt("spouse", (int)SPOUSE.N);
        }
        private void ConfigActionBar()
        {
            var actionBar = ActionBar;
            actionBar.SetHomeButtonEnabled(false);
            ActionBar.SetDisplayShowHomeEnabled(false);
            ActionBar.SetDisplayHomeAsUpEnabled(false);
            actionBar.SetDisplayShowTitleEnabled(false);
            actionBar.SetDisplayShowCustomEnabled(true);

            ImageView home_logo = FindViewById<ImageView>(Android.Resource.Id.Home);
            home_logo.SetImageResource(Resource.Drawable.my_home);
            AndroidViewsHelper.FormatABTitle(this, null);
            actionBar.SetCustomView(Resource.Layout.ab_title);
            title = FindViewById<TextView>(Android.Resource.Id.Title);
            title.Text = this.Resources.GetString(Resource.String.app_name);
        }
        private void RestartAc()
        {
            // The current intent, kept current by OnNewIntent, relaunches this activity. OnCreate
            // then re-reads childCount and spouse.
            Intent intent = Intent;
            Finish();
            StartActivity(intent);

            PreferenceManager.GetDefaultSharedPreferences(this).Edit()
                .PutInt("refresh_home", 0)
                .Apply();
        }

        private void DisableShadowsIfless16Api()
        {
            // Below API 17 the image backgrounds used as shadows are removed from every collected
            // view.
            if (Build.VERSION.SdkInt < BuildVersionCodes.JellyBeanMr1)
            {
                list.ForEach(iv => iv.Background = null);
            }
        }


        // Добавляем все ImageView'ы в список
        private void FindAllImageViews()
        {
            // Walks the whole view tree under viewsContainer and adds every image view to list.
            FindImageViews(viewsContainer);
        }
        private void FindImageViews(ViewGroup viewsContainer)
        {
            var count = viewsContainer.ChildCount;

            for (var i = 0; i < count; i++)
            {
                var child = viewsContainer.GetChildAt(i);
                var type = child.GetType();

                // Type checks are exact, so only these three layout types are descended into. A
                // subclass, or a ViewPager, is skipped along with its children.
                if (type == typeof(LinearLayout) || type == typeof(LinearLayout2) || type == typeof(FrameLayout))
                {
                    FindImageViews(child as ViewGroup);
                }
                else if (child.GetType() == typeof(SquareImageView))
                {
                    list.Add((ImageView)child);
                }
                else if (child.GetType() == typeof(SquareImageView2))
                {
                    list.Add((ImageView)child);
                }
                else if (child.GetType() == typeof(ImageView))
                {
                    list.Add((ImageView)child);
                }
            }
        }

        #region Properties
        private int ScreenWidth
        {
            get
            {
                Point point = new Point();
                // GetSize gives the usable display width in pixels, which every layout size on
                // this screen is scaled from.
                WindowManager.DefaultDisplay.GetSize(point);
                return point.X;
            }
        }
        private float ScreenDensity
        {
            get
            {
                // The density scale factor, for example 3 on a 480 dpi screen. It converts dp
                // values to pixels in the layout code.
                return this.Resources.DisplayMetrics.Density;
            }
        }
        #endregion
        #endregion
    }
}
