/*
 * Shows one relative's details in three swipeable tabs (personal data, events, gallery) and
 * handles editing, menu actions and deletion. OnCreate decodes the relative's image id from the
 * "ivID" intent extra, loads that person or creates an empty one, and sets the action bar subtitle
 * from the relative name derived by GetRelativeName. Action bar tabs and the ViewPager update each
 * other's selection, and the page position decides whether the add-event button is shown and
 * whether the edit toggle appears in the menu. Deleting removes the person, their photos, picture
 * folder and events, then sets "refresh_home" so the sibling screen rebuilds itself when it
 * resumes.
 */
using System;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Provider;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Path = System.IO.Path;
using FragmentManager = Android.Support.V4.App.FragmentManager;
using Fragment = Android.Support.V4.App.Fragment;
using DialogFragment = Android.Support.V4.App.DialogFragment;
using FragmentTransaction = Android.Support.V4.App.FragmentTransaction;
using System.Text.RegularExpressions;
using Drevo.Managers;
using Android.Preferences;

namespace Drevo
{
    [Activity (Label = "PersonalInfo", NoHistory = false, ScreenOrientation = ScreenOrientation.Portrait)]
    public class PersonDetailsScreen : FragmentActivity {

        /// <summary>
        /// Static reference to the most recently created instance, set at the start of OnCreate.
        /// </summary>
        static public PersonDetailsScreen pds;
        TextView ABTitle;
        public TextView ABSubtitle;
        internal Person person = new Person();
        public ViewPager mViewPager;
        string locale;
        /// <summary>
        /// Fixed order: index 0 personal, 1 events, 2 gallery; TabPerson and the tab handlers
        /// depend on it.
        /// </summary>
        Fragment[] fragslist = new Fragment[3];
        FloatingActionButton fabButton;

        protected override void OnCreate (Bundle bundle) {
            base.OnCreate(bundle);
            pds = this;          
            // The extra is a path-like string whose last segment holds the id after an "iv_"
            // prefix.
            var listes = Intent.GetStringExtra("ivID").Split ('/');
			var lastStr = listes.Last();
            // For example a last segment "iv_5003" gives 5003; a segment that is not numeric after
            // removing "iv_" makes int.Parse throw.
            int resourceId = int.Parse(lastStr.Replace("iv_", ""));
            int me = Intent.GetIntExtra("isMe", 0);
		 
			// When no record exists, a blank Person keeps this image id and takes the "isMe" extra
			// as its gender.
			Person p = PersonManager.GetPerson(resourceId);
			if (p != null) {
				person = p;
			} else {
				person.imageID = resourceId;
				person.Gender = me;
			}
			  
            // get locale of device
            locale = Resources.Configuration.Locale.Language;            
            
			// formatting actionbar
			var ab = ActionBar;
            ab.NavigationMode = ActionBarNavigationMode.Tabs;
            ab.SetStackedBackgroundDrawable (new ColorDrawable (Resources.GetColor (Resource.Color.ab_tab_background)));
			ab.DisplayOptions = ActionBarDisplayOptions.ShowCustom | ActionBarDisplayOptions.HomeAsUp;
			ab.SetHomeButtonEnabled(true);
            ab.SetDisplayShowHomeEnabled (true);
			ab.SetDisplayHomeAsUpEnabled(true);
			ab.SetDisplayShowTitleEnabled(false);
			ab.SetDisplayShowCustomEnabled(true);
			ab.SetCustomView(Resource.Layout.ABTitle); 
			
            AndroidViewsHelper.FormatBackABButton(this);

			ABTitle = FindViewById<TextView>(Android.Resource.Id.Text1);
			ABSubtitle = FindViewById<TextView>(Android.Resource.Id.Text2);
			
            string ivID = resourceId.ToString();
            // Id 111 is swapped for 112 when the person's gender is 0 and for 113 otherwise, only
            // for picking the subtitle string.
            if (resourceId == 111) {
                if(person.Gender == 0) ivID = "112";
                else ivID = "113";
            }
					
			// The relative name is a string resource name; it is looked up at run time and
			// lower-cased for the subtitle.
			ABSubtitle.SetText(GetString(Resources.GetIdentifier(GetRelativeName(ivID), "string", PackageName)).ToLower(), TextView.BufferType.Normal);
			ActivityHelper.SetActionBarTitle(ABTitle, person, locale);
			AndroidViewsHelper.FormatABTitle(this, ABTitle);
			AndroidViewsHelper.FormatABTitle(this, ABSubtitle);
			
			// Fragments are created before SetContentView and handed to the pager adapter later in
			// OnCreate.
			fragslist[0] = TabPersonFragment.newInstance(person, me);
			fragslist[1] = TabEventFragment.newInstance(person, me);
			fragslist[2] = TabGaleryFragment.newInstance(person);
			
            // initializaing tabs
			AddTab(" "+GetString(Resource.String.tabPersonal), fragslist[0]);
			AddTab(" "+GetString(Resource.String.tabEvents), fragslist[1]);
			AddTab(" "+GetString(Resource.String.tabGalery), fragslist[2]);

            // listing tabs
            ActionBar.GetTabAt (0).TabSelected += delegate (object sender, ActionBar.TabEventArgs e) {
                mViewPager.SetCurrentItem (0, true);
                DisplayFabOnSecondPage (0);
            };
			
            ActionBar.GetTabAt (1).TabSelected += delegate (object sender, ActionBar.TabEventArgs e) {
                mViewPager.SetCurrentItem (1, true);
                DisplayFabOnSecondPage (1);
            };
			
            ActionBar.GetTabAt (2).TabSelected += delegate (object sender, ActionBar.TabEventArgs e) {  
                mViewPager.SetCurrentItem (2, true);
                DisplayFabOnSecondPage (2);
            };

            SetContentView (Resource.Layout.TabPersonEvent);

            fabButton = new FloatingActionButton.Builder(this)
                .WithDrawable(ContextCompat.GetDrawable(this, Resource.Drawable.add_24))
                .WithButtonColor(Android.Graphics.Color.ParseColor("#399973"))
                .WithGravity(GravityFlags.Bottom | GravityFlags.Right)
                .WithMargins(0, 0, 16, 32)
                .Create();
            // Hidden at start; DisplayFabOnSecondPage shows it only on the events page.
            fabButton.Visibility = ViewStates.Gone;
            fabButton.Click += delegate
            {
                // Events can be added only to a saved person (ID not 0); otherwise the user is
                // told to edit the profile first.
                if (person.ID != 0)
                    CreateEventDialog();
                else {
                Toast.MakeText(this, GetString(Resource.String.ERR_EDIT_FIRST), ToastLength.Short).Show ();
                }                  
            };
            
            mViewPager = FindViewById<ViewPager>(Resource.Id.pager);
			mViewPager.Adapter = new MyPagerAdapter (SupportFragmentManager, fragslist);
			// InvalidateOptionsMenu makes OnCreateOptionsMenu run again, so the edit toggle's
			// visibility follows the page.
			mViewPager.PageSelected += (object sender, ViewPager.PageSelectedEventArgs e) => {
				this.ActionBar.SetSelectedNavigationItem (e.Position);
				DisplayFabOnSecondPage (e.Position);
				InvalidateOptionsMenu ();
			};
        }

        private string GetRelativeName(string imageID) {
            string strToReturn = "";
            // Checked first: a string of only digits 1 to 9 indexes RelativeStrings directly, so
            // "112" matches here, not the next case.
            if (Regex.IsMatch(imageID, "^[1-9]*$"))
                strToReturn =  (string)ActivityHelper.RelativeStrings[int.Parse(imageID)];
            else if (Regex.IsMatch(imageID, "^1\\d{2}$")) 
                strToReturn =  "MyChild";
			else if (Regex.IsMatch(imageID, "^\\d.*00\\d.*$")) {
					string gnd = person.Gender == 0? "Bro" : "Sis";
					string base_ = Regex.Split(imageID, "00").First();
					strToReturn = ActivityHelper.RelativeStrings[int.Parse(base_)]+gnd;
					// Side effect: records which relative this person is a sibling of, here the
					// part before the first "00".
					person.IAmGeshwisterOfId = int.Parse(base_);
				}
            return strToReturn;
        }

        public override void OnBackPressed () {
            Finish ();
        }

        // diplaying fragment dialog to make event
        void CreateEventDialog()
        {
            FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
            // The "dial" tag check prevents a second event dialog from opening while one is
            // already shown.
            if (SupportFragmentManager.FindFragmentByTag("dial") == null) {
				// Passes the tag of the manager's second listed fragment, which is taken to be the
				// events tab.
				DialogFragment dialogfrag = EventDialogFragment.newInstance(person.ID, SupportFragmentManager.Fragments[1].Tag, 0);
                dialogfrag.Show(ft, "dial");
            }
        }
        
        // launching fab button
        void DisplayFabOnSecondPage (int pos) {	
            // Page 1 is the events tab; the button is both animated and given an explicit
            // visibility.
            if (pos == 1) {
                fabButton.ShowFloatingActionButton();
                fabButton.Visibility = ViewStates.Visible;
            } else {
                fabButton.HideFloatingActionButton();
                fabButton.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Multiplies the ASCII codes of the characters and returns the absolute value; for example
        /// "ab" gives 97 * 98 = 9506.
        /// </summary>
        private int CalcIntID (string ff) {
            Encoding ascii = Encoding.ASCII;
            byte[] asciiBytes = ascii.GetBytes(ff);
            // Starts at 1, so an empty string returns 1.
            int p = 1;
            foreach (byte b in asciiBytes) {
                p *= (int)b;
            }
            return Math.Abs(p);
        }

        // create our own state to save data
        protected override void OnSaveInstanceState(Bundle outState) {
            base.OnSaveInstanceState(outState);
            // Saves the selected tab, the image id and the "isMe" extra into the outgoing state
            // bundle.
            outState.PutInt("tab", ActionBar.SelectedNavigationIndex);
			outState.PutInt("ivID", person.imageID);
			outState.PutInt("isMe", Intent.GetIntExtra("isMe", 0));
        }
		
        // formating tabs
        void AddTab (string tabText, Fragment frag) {
			ActionBar.Tab tab = ActionBar.NewTab(); 
			AndroidViewsHelper.FormatABTab(this, tab);							
			tab.SetText (tabText);
			tab.TabUnselected += delegate 
				{};
			
			tab.TabSelected += delegate 
				{};	
			ActionBar.AddTab (tab);
		}

        // get an imagepath
        public string GetPathToImage (Android.Net.Uri uri) {
            string path = null;
            string[] projection = { MediaStore.MediaColumns.Data };
            // Queries the media store for the file path column; the result stays null if no cursor
            // is returned.
            using (var cursor = ContentResolver.Query(uri, projection, null, null, null))
            {
                if (cursor != null)
                {
                    // Throws if the column is missing; otherwise the first row's path is returned.
                    int columnIndex = cursor.GetColumnIndexOrThrow(MediaStore.MediaColumns.Data);
                    cursor.MoveToFirst();
                    path = cursor.GetString(columnIndex);
                    cursor.Close();
                }
            }
            return path;
        }

        // set control enabled/disabled fields
        void EnableControls(bool enabled) {
            
        // Assumes the first fragment in the manager is the personal tab.
        TabPersonFragment tpf = (TabPersonFragment)SupportFragmentManager.Fragments[0];
        tpf.alive.Enabled = enabled;
        ViewStates vs = (enabled == true) ?  ViewStates.Visible: ViewStates.Invisible;
        // Birth place is shown or hidden only while it is empty, so a filled-in value stays
        // visible.
        if (tpf.birthPlace.Text.Length == 0)
            tpf.birthPlace.Visibility =  vs;
        
        }

        // creating Menu widget in ActionBar
        public override bool OnCreateOptionsMenu (IMenu menu) {
            MenuInflater inflater = MenuInflater;
            inflater.Inflate(Resource.Menu.ActivityMenu, menu);
            IMenuItem item = menu.FindItem(Resource.Id.menu_editDB);
            // The edit toggle appears only on the personal page; paging rebuilds the menu to
            // update this.
            if (mViewPager.CurrentItem != 0)
					item.SetVisible(false);
			item.SetCheckable(true);
            // A new person (ID 0) shows as editable; a saved one shows the opposite of
            // NoEditProfile.
            if(person.ID == 0)
                item.SetChecked(true);
            else
                item.SetChecked(!person.NoEditProfile);
            EnableControls(!person.NoEditProfile);
            return true;
        }

        // menu react on key events
        public override bool OnOptionsItemSelected (IMenuItem item) {
            switch (item.ItemId) {
            case Resource.Id.menu_del:
                DeleteWithConfirmation ();
                return true;
				
            case Android.Resource.Id.Home:
                Finish ();
                return true;
				
            case Resource.Id.menu_editDB:
				// The toggle flips only for saved persons, but SavePerson below runs in either
				// case.
				if (person.ID != 0 ) {
					if (item.IsChecked) {
						person.NoEditProfile = true;
						item.SetChecked(false);
						} 
					else { 
						person.NoEditProfile = false;
						item.SetChecked(true);
						}
			    }
				
				PersonManager.SavePerson(person);
				EnableControls(!person.NoEditProfile);
                return true;
				
            default:
                return base.OnOptionsItemSelected (item);
            }
        }


        // update information in personal fragment
        public TabPersonFragment TabPerson {
            get {return (TabPersonFragment)fragslist[0];}
        }
        
        public void RenderPersonTab() {
            TabPerson.RenderData();
            ActivityHelper.SetActionBarTitle(ABTitle, person, locale);
        }


        protected override void OnPause() {
            base.OnPause();
        }
		
        protected override void OnResume() {
            base.OnResume();
            ActivityHelper.SetActionBarTitle(ABTitle, person, locale);
        }
        
		// Person fragment needs this methods
        public void ClearCache()
        {
            // Cached bitmaps may be keyed by the view's resource id, by "iv_" plus the image id,
            // or by the bare image id, so all of them are removed.
            string resourceIDabstr = this.Resources.GetIdentifier("iv_" + person.imageID, "id", this.PackageName).ToString();
            DrevoApp app = (DrevoApp)this.ApplicationContext;
            app.RemoveBitmapFromMemoryCache(resourceIDabstr);
            app.RemoveBitmapFromMemoryCache(String.Format("iv_{0}", person.imageID.ToString()));
            // Also evicts the bitmap cached under the germa_wife view id.
            app.RemoveBitmapFromMemoryCache(Resource.Id.germa_wife.ToString());
            app.RemoveBitmapFromMemoryCache(person.imageID.ToString());
        }
        
        // Delete profile with its photos and events
        protected void Delete () {
			// deleting person from _db
			if (person.ID != 0 ) {
				// A person that was never saved has no database row, so only the cleanup below
				// runs.
				PersonManager.DeletePerson(person);
			}
            
            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(this);
            // Tells the sibling screen to restart itself on its next resume so the removed person
            // disappears.
            preferences.Edit().PutInt("refresh_home", 1).Apply();


			// clearing it's imageview from outdated info
            ClearCache();

			// deleting pictures of this person from _db
			var personPhotos = PhotoManager.GetPhotos(person.ID);
			foreach (Photo pic in personPhotos) {
				PhotoManager.DeletePhoto(pic);
			}
			
			FileManager.DeletePicRepo(person.ID);
			
			// deletion of all events with its eventmembers
			var events = EventManager.GetEvents(person.ID);
			foreach (Event ev in events) {
				EventManager.DeleteEvent(ev);
			}

            // Closes the screen once data, cached images, photos and events have been removed.
            this.Finish();
        }

        protected void DeleteWithConfirmation () {
            var removeProfile = new AlertDialog.Builder (this);
            // A non-cancelable dialog: back and outside taps do nothing, so the user must press
            // Yes or No.
            removeProfile.SetMessage (GetString (Resource.String.txt_delap)).SetCancelable (false);
            removeProfile.SetPositiveButton (GetString(Resource.String.yes), 
				delegate {
					Delete();
				});
            removeProfile.SetNegativeButton (GetString(Resource.String.no), 
				delegate {
                    // User pressed No, nothing to do...
				});
            removeProfile.Show ();
        }
    }
}
