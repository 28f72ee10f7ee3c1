/*
 * Shows seven fixed relative buttons and, beside each one, a row of image views for that
 * relative's siblings, rebuilt from PersonManager data each time the activity resumes. OnCreate
 * sets up the action bar, collects the layout's image views and buttons, and gives each button a
 * click that opens a gender-picking dialog, but only if the relative itself already has a record.
 * OnResume calls LoadPics, which rebuilds the sibling views with BuildGeshwisters and then loads
 * their pictures, and restarts the activity when the shared "refresh_home" preference is positive.
 * DialogGeshwister starts LoadProfileAsync with a sibling code built from the button tag and the
 * current sibling count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Preferences;
using Android.Views;
using Android.Widget;
using Java.IO;
using Uri = Android.Net.Uri;
using Drevo.Managers;

namespace Drevo
{
	/// <summary>
	/// SingleInstance launch mode plus the portrait lock keep one instance of this screen, so
	/// RestartAc is how it rebuilds itself from scratch.
	/// </summary>
	[Activity (Label = "Geshwister", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = Android.Content.PM.LaunchMode.SingleInstance)]	
	public class Geshwister : Activity
    {

        /// <summary>
        /// Helper that sets touch events, avatars and placeholder images on the image views below.
        /// </summary>
        RelativesPicsOperate pics;
        public RelativeLayout loading;
		List<ImageView> imageViewsList = new List<ImageView>();
		/// <summary>
		/// Sibling views created in code by BuildGeshwisters; it clears this list and refills it on
		/// every LoadPics.
		/// </summary>
		List<ImageView> gImageViewsList = new List<ImageView>();
		/// <summary>
		/// Filled by FindAllImageButtons from seven fixed layout ids; each button's Tag is parsed
		/// as an integer relative image id.
		/// </summary>
		ImageButton[] imageButtonsList = new ImageButton[7];
		bool _enableTouches = true;
        /// <summary>
        /// Every sibling Person across all seven buttons, in build order; UpdateAvatars pairs each
        /// entry with the view whose Id is that person's ID.
        /// </summary>
        List<Person> geshList = new List<Person>();
        FrameLayout hint;
        LinearLayout box;
        /// <summary>
        /// Lazy query assigned in LoadPics, so it is null until the first OnResume and is
        /// re-evaluated against PersonManager each time it is enumerated.
        /// </summary>
        IEnumerable<Person> persons;

        protected override void OnCreate (Bundle bundle) {
            base.OnCreate(bundle);
            // setting custom template on an actionbar
			ActionBar ab = ActionBar;
			ab.SetBackgroundDrawable(new ColorDrawable(Resources.GetColor(Resource.Color.ab_background_root)));  
			ab.DisplayOptions = ActionBarDisplayOptions.ShowCustom | ActionBarDisplayOptions.HomeAsUp;
			ab.SetHomeButtonEnabled(true);
            ActionBar.SetDisplayShowHomeEnabled (true);
			ab.SetDisplayHomeAsUpEnabled(true);
			ab.SetDisplayShowTitleEnabled(false);
            AndroidViewsHelper.FormatBackABButton(this);
			ab.SetDisplayShowCustomEnabled(true);
			ab.SetCustomView(Resource.Layout.ABTitleRoot);            
            TextView titleTextView = FindViewById<TextView>(Android.Resource.Id.Text1);
            ImageView subtitleImageView = FindViewById<ImageView>(Resource.Id.subtitleImageView);
            subtitleImageView.Visibility = ViewStates.Gone;
                
            titleTextView.Text = Resources.GetString(Resource.String.geshwister);
            AndroidViewsHelper.FormatABTitle(this, titleTextView);            

            // setting main layout
            SetContentView (Resource.Layout.BrudersSchweister);
            hint = FindViewById<FrameLayout>(Resource.Id.hintWindow);
			box = FindViewById<LinearLayout>(Resource.Id.FamilyLayoutBox);
            
			loading = FindViewById<RelativeLayout>(Resource.Id.loading_window);

			ScrollView sv = FindViewById<ScrollView>(Resource.Id.scrollview);
			// Asks the scroll view's parents not to steal touch events, so picture gestures reach
			// the image views.
			sv.RequestDisallowInterceptTouchEvent(true);

			// setting touch events
			pics = new RelativesPicsOperate(this);
            FindAllImageButtons(box);
			// Collects only views whose exact type is ImageView or SquareImageView2, so the
			// ImageButtons found just above are not included.
			FindAllImageViews(box);
            foreach (ImageView iv in imageViewsList)
                pics.SetImageEvents(iv);
  
            // prepare the button clicks
            foreach (ImageButton ib in imageButtonsList)
            {
                AndroidViewsHelper.CreatePressedHighlightBackground(this, ib);
                ib.Click += delegate
                {                    
                    // Counts loaded persons whose imageID equals this button's tag; zero means the
                    // relative has no record yet, so siblings can't be attached.
                    int count = persons.Where(person => person.imageID == int.Parse(ib.Tag.ToString())).Count();
                    if (count == 0)
                    {
                        Toast.MakeText(this, GetString(Resource.String.ERR_EDIT_FIRST), ToastLength.Short).Show();
                    }
                    else
                    {
                        // The current sibling count is passed so the dialog can number the new
                        // sibling as count + 1.
                        int gCount = Geshwisters(ib.Tag.ToString()).Count;
                        new DialogGeshwister(this, ib.Tag.ToString(), gCount).Show(FragmentManager, "geshwister");
                    }
                };
            }
            
            // Must run after SetContentView, because it toggles the hint and box views found
            // there.
            InitHint();
        }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
            // Hides the first-launch hint and reveals the family layout that InitHint hid.
            FindViewById<Button>(Resource.Id.hint_got_it_button).Click += delegate {
                hint.Visibility = ViewStates.Gone;
                box.Visibility = ViewStates.Visible;
            };
        }
        
        IList<Person> Geshwisters(string gTag)
        {            
            return PersonManager.GetGeshwisters(int.Parse(gTag));                
        }

        void InitHint()
        {            
            // Defaults to true, so the hint appears on the very first launch; it is set to false
            // below, so it shows only once.
            bool isFirstLaunch = PreferenceManager.GetDefaultSharedPreferences(this).GetBoolean("firstLaunch2", true);
            if (isFirstLaunch) { 
                hint.Visibility = ViewStates.Visible;
                box.Visibility = ViewStates.Gone;

                ImageView img = hint.FindViewById<ImageView>(Resource.Id.HintImgBros);
                // Russian locales get the Russian hint image; every other language falls back to
                // the English one.
                if (Resources.Configuration.Locale.Language == "ru")
                    img.SetImageResource(Resource.Drawable.rus_hint);
                else
                    img.SetImageResource(Resource.Drawable.eng_hint);
                PreferenceManager.GetDefaultSharedPreferences(this).Edit().PutBoolean("firstLaunch2", false).Apply();
            }

        }

        // we need it to run when initializing and launching
        void LoadPics ()
        {
            // Keeps only persons with ID below 40; imageID is what the button clicks compare with
            // the tags.
            persons = PersonManager.GetPersons().Where(person => person.ID < 40);   
            BuildGeshwisters();
            pics.UpdateAvasById(imageViewsList);
            foreach (ImageView iv in gImageViewsList)
                pics.SetImageEvents(iv);
            // Runs last because it finds views by person ID, and those views exist only after
            // BuildGeshwisters has added them.
            UpdateAvatars();
        }

        public bool EnableTouches { get {return _enableTouches;} set { _enableTouches = value;}}


        public void UpdateAvatars()
        {            
            for (int i = 0; i < geshList.Count; i++)
            {
                // Each sibling view was given Id = person ID in BuildGeshwisters, so this lookup
                // finds the generated view.
                var iv = FindViewById<ImageView>(geshList[i].ID);
                // Clears the old picture first, so a stale image does not stay while the async
                // load runs or when the placeholder is set.
                iv.SetImageDrawable(null);
                var photo = PhotoManager.GetPhoto(geshList[i].PicId);
                if(photo != null)
                    PhotoManager.LoadFileAsyncImage(this, photo.PathCrop, iv, 1, false);
                else
                    pics.SetAnonymImage(iv);
            }
        }

        private void BuildGeshwisters()
        {
        // we want to clean from previous gids
        geshList.Clear();
        // Both lists are rebuilt from scratch on every resume so siblings don't pile up.
        gImageViewsList.Clear();

        // removing previously created bubbles
        foreach (ImageButton ib in imageButtonsList)
        {
            // Removes the earlier sibling views, which sit between the first and last child: with
            // 5 children, RemoveViews(1, 3) leaves children 0 and 4.
            var linearLayout = ib.Parent as LinearLayout;
            // children count can be 1 or graeter 
            if (linearLayout.ChildCount > 2)
                linearLayout.RemoveViews(1, linearLayout.ChildCount-2);        
                
            // finding bubbles for images
            var imgIDStr = ib.Tag.ToString();
            // Siblings of the relative whose image id is this button's tag.
            var gList = Geshwisters(imgIDStr);      
            geshList.AddRange(gList);
            foreach (Person p in gList)
            {
                SquareImageView2 v = new SquareImageView2(this);                    
                v.Id = p.ID;
                // Gender 2 is tagged female and any other value male; this tag is read by code
                // elsewhere in the program.
                v.Tag = p.Gender == 2? "female" : "male";
                LinearLayout.LayoutParams lp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                // A 5 dp margin converted to pixels, for example 10 px at density 2.0.
                int imageMargin = (int)(5.0f * Resources.DisplayMetrics.Density);
                lp.SetMargins(imageMargin, imageMargin, imageMargin, imageMargin);
                v.LayoutParameters = lp;
                gImageViewsList.Add(v);
                // Each new view is inserted at index 1, so later siblings in gList end up nearer
                // the button than earlier ones.
                linearLayout.AddView(v, 1);
            }
        }
    }

		/// <summary>
		/// Relaunches this activity with its own intent, then sets "refresh_home" back to 0 so the
		/// next OnResume does not restart it again.
		/// </summary>
		private void RestartAc() { 
            Intent intent = this.Intent;
            Finish();
            this.StartActivity (intent);
            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(this);
            preferences.Edit().PutInt("refresh_home", 0).Apply();
		}

        protected override void OnResume() {
            base.OnResume();
            loading.Visibility = ViewStates.Gone;
			EnableTouches = true;
			// Rebuilds sibling views and pictures on every resume, so changes made on other
			// screens appear here.
			LoadPics();
            // PersonDetailsScreen.Delete sets this to 1; any positive value makes this screen
            // restart itself.
            int refreshHome =  PreferenceManager.GetDefaultSharedPreferences(this).GetInt("refresh_home", 0);
            if (refreshHome > 0) {
                RestartAc();
            }
        }

		// finding all image buttons
		void FindAllImageButtons (Android.Views.View viewsContainer) {
			// The array has exactly seven slots, one per fixed layout button; the viewsContainer
			// argument is not used.
			imageButtonsList[0] = FindViewById<ImageButton> (Resource.Id.BrudersSchweisterB_1);
			imageButtonsList[1] = FindViewById<ImageButton> (Resource.Id.BrudersSchweisterB_2);
			imageButtonsList[2] = FindViewById<ImageButton> (Resource.Id.BrudersSchweisterB_3);
			imageButtonsList[3] = FindViewById<ImageButton> (Resource.Id.BrudersSchweisterB_4);
			imageButtonsList[4] = FindViewById<ImageButton> (Resource.Id.BrudersSchweisterB_5);
			imageButtonsList[5] = FindViewById<ImageButton> (Resource.Id.BrudersSchweisterB_6);
			imageButtonsList[6] = FindViewById<ImageButton> (Resource.Id.BrudersSchweisterB_7);
		}

        // finding all imageviews
        void FindAllImageViews (Android.Views.View viewsContainer) {
            ViewGroup viewGroup;
            // Only LinearLayout and HorizontalScrollView containers are walked; any other root
            // returns at once, leaving the list unchanged.
            if (viewsContainer is LinearLayout) {
                viewGroup = (LinearLayout)viewsContainer;
            } else if (viewsContainer is HorizontalScrollView) {
                viewGroup = (HorizontalScrollView)viewsContainer;
            } else { 
                return;
            }
            int childCount = viewGroup.ChildCount;
            for (int i = 0; i < childCount; i++) {
    var viewChild = viewGroup.GetChildAt(i);
                // Exact type checks, so subclasses of these containers are not recursed into and
                // ImageButtons are not collected.
                if (viewChild.GetType() == typeof(LinearLayout))  {
                    FindAllImageViews(viewChild);
                } else if (viewChild.GetType() == typeof(HorizontalScrollView)) {
                    FindAllImageViews(viewChild);
                } else if (viewChild.GetType() == typeof(ImageView) || viewChild.GetType() == typeof(SquareImageView2)) {
                    imageViewsList.Add((ImageView)viewChild);
                }
            }
        }

        public override bool OnCreateOptionsMenu (IMenu menu) {
            return true;
        }

        public override void OnBackPressed () {
            Finish ();
            base.OnBackPressed ();
        }

        public override bool OnOptionsItemSelected (IMenuItem item) {
    switch (item.ItemId) {
            case Android.Resource.Id.Home:
                Finish ();
                return true;
            }
            return base.OnOptionsItemSelected (item);
        }
    }

    public class DialogGeshwister : DialogFragment
    {
        Geshwister ac;
        string tag;
        int gCount;

        /// <summary>
        /// Parameterless constructor lets the framework recreate the fragment; state then comes
        /// only from Arguments, and ac is resolved in OnCreateDialog.
        /// </summary>
        public DialogGeshwister()
        {
        }

        public DialogGeshwister(Context ac, string tag, int gCount)
        {
            this.ac = (Geshwister)ac;
            Arguments = new Bundle();
            Arguments.PutString("tag", tag);
            Arguments.PutInt("gCount", gCount);
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // After recreation ac is null, so the host activity is used, and it is cast to
            // Geshwister.
            if (ac == null)
                ac = (Geshwister)Activity;
            tag = Arguments.GetString("tag");
            gCount = Arguments.GetInt("gCount");
            var builder = new AlertDialog.Builder(ac);
            LayoutInflater inflater = ac.LayoutInflater;
            View view = inflater.Inflate(Resource.Layout.pick_geshwister_gender, null);
            Button male = (Button)view.FindViewById(Resource.Id.btnMale);
            Button female = (Button)view.FindViewById(Resource.Id.btnFemale);
            male.Click += delegate
            {
                // Builds the sibling code as tag + "00" + next index, for example tag "5" with
                // gCount 2 gives "5003"; 0 marks male and 2 marks female.
                new LoadProfileAsync(tag + "00" + (gCount + 1).ToString(), 0, ac).Execute();
                Dismiss();
            };

            female.Click += delegate
            {
                new LoadProfileAsync(tag + "00" + (gCount + 1).ToString(), 2, ac).Execute();
                Dismiss();
            };

            builder.SetView(view);
            return builder.Create();
        }
    }
}
