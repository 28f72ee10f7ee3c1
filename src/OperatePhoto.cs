/*
 * Shows one person's photos in a swipeable pager, starting at the photo named in the launching
 * intent, with a page counter and an editable description for the current photo. A PageSelected
 * handler keeps curPhoto, the note text, the counter and the rotation toggle in step with the
 * visible page. The edit and OK buttons swap the panel between show and edit modes, and OK saves
 * the description through PhotoManager. The rotate button asks the nested ImageAdapter to redraw
 * the current page's image, and share writes the photo to a temporary JPEG and sends it with a
 * caption built from the person's data. Dragging the note text view resizes its height through
 * OnTouch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Media;

using Drevo.Managers;
using Android.Net;

using Android.Preferences;
using Android.Support.V4.View;

using UniversalImageLoader.Core;
using UniversalImageLoader.Core.Listener;

namespace Drevo
{
	[Activity (Label = "@string/OperatePhotoScreen", ScreenOrientation = ScreenOrientation.Portrait)]
	public class OperatePhoto : Activity, View.IOnTouchListener
	{	
		protected EditText textNoteEdit;
		protected TextView textNoteShow;
		protected Button operateOk;
		protected LinearLayout editPanel;
		/// <summary>
		/// This is the photo whose description is shown, edited, saved and shared; it is reassigned
		/// on every page change.
		/// </summary>
		protected Photo curPhoto;

		protected FrameLayout container;
		ImageView   operateEdit;
		ImageView   opShare;
		ImageButton opRotate;
		LinearLayout pagerContainer;

		List<Photo> photos;

		/// <summary>
		/// This is assigned only in the edit handler, so the OK handler relies on edit having run
		/// first; that holds because OK becomes visible only in edit mode.
		/// </summary>
		private Android.Views.InputMethods.InputMethodManager imm; 

		/// <summary>
		/// The offset recorded at touch-down, from which later move events derive the note view's
		/// new height.
		/// </summary>
		int _yDelta;
		/// <summary>
		/// This is false when the current page shows its normal orientation and true after a
		/// 90-degree turn; it is reset on every page change.
		/// </summary>
		bool rotateFlag = false;

		protected string texttoshow;
		TextView counter;
		int PersonId
		{
			get
			{
				// Defaults to 0 when the launching intent carries no "person_id" extra.
				return Intent.GetIntExtra ("person_id", 0);
			}
		}

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			SetContentView (Resource.Layout.OperatePhoto);
			ActionBar.Hide();

			int imageId = Intent.GetIntExtra ("photo_id", 0);
			photos = PhotoManager.GetPhotos(PersonId);
			List<int> ids = photos.ConvertAll(PhotoToId);
			// The intent's "photo_id" is mapped to its position in the person's list, which sets
			// both the starting photo and the starting pager page.
			var index = ids.IndexOf(imageId);
			curPhoto = photos [index];

			operateEdit = FindViewById<ImageView> (Resource.Id.operateEdit);
			opRotate = FindViewById<ImageButton> (Resource.Id.imgbtn_rotate);
			opShare=FindViewById<ImageView> (Resource.Id.imgbtn_share);
			AndroidViewsHelper.CreatePressedHighlightBackground (this,operateEdit);
			AndroidViewsHelper.CreatePressedHighlightBackground (this,opRotate);
			AndroidViewsHelper.CreatePressedHighlightBackground (this,opShare);

			texttoshow = GetString (Resource.String.OperatelongTextHere);

			textNoteEdit = FindViewById<EditText> (Resource.Id.textNoteEdit);
			textNoteShow = FindViewById<TextView> (Resource.Id.textNoteShow);
			operateOk = FindViewById<Button> (Resource.Id.operateOk);
			container = FindViewById<FrameLayout> (Resource.Id.container);
			pagerContainer= FindViewById<LinearLayout> (Resource.Id.photoPagerCont);
			counter = FindViewById<TextView> (Resource.Id.imgstttext);

			ViewPager viewPager = new ViewPager (this, null);
			// A height of 0 with weight 8 makes the pager share the container's vertical space by
			// weight instead of using a fixed height.
			LinearLayout.LayoutParams pagerLps = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, 0);
			pagerLps.Weight = 8.0f;
			viewPager.PageMargin = 80; //отступ фотографий
			pagerContainer.AddView (viewPager,0,pagerLps);
			viewPager.Adapter = new ImageAdapter (this, photos, index);
			viewPager.SetCurrentItem (index, true);

			editPanel = FindViewById<LinearLayout> (Resource.Id.editpanel);

			SetOperatePhotoText ();
			SetCounter(index+1, photos.Count);

			viewPager.PageSelected+= (sender, e) => {
				int position=viewPager.CurrentItem;
				// Guards the list lookup; on a valid page the note fields are refreshed from the
				// newly shown photo.
				if ((position>=0)&&(position<=photos.Count))
				{
					curPhoto=photos[position];
					SetOperatePhotoText();
				}
				rotateFlag=false;
				SetCounter(position+1, photos.Count);
			}; 

			opRotate.Click += delegate {
				var adapter = viewPager.Adapter as ImageAdapter;
				// This toggles between 90 degrees and 0. RotateCurIV adds the EXIF correction on
				// top, so with EXIF orientation "6" the first click draws at 180 and the next
				// click draws at 90, the corrected upright view.
				if (!rotateFlag)
				{
					adapter.RotateCurIV (viewPager.CurrentItem,90);
					rotateFlag=true;
				} else {
					adapter.RotateCurIV(viewPager.CurrentItem,0);
					rotateFlag=false;}
			}; 

			opShare.Click += ShareClick;

			operateEdit.Click += delegate(object sender, EventArgs e) {
				// set Note Field for Editing
				editPanel.SetBackgroundColor (Color.Argb (170, 0, 0, 0));
				textNoteEdit.Visibility = ViewStates.Visible;
				operateOk.Visibility = ViewStates.Visible;
				opRotate.Visibility = ViewStates.Gone;
				textNoteShow.Visibility = ViewStates.Gone;
				operateEdit.Visibility = ViewStates.Invisible;
				opShare.Visibility = ViewStates.Gone;

				textNoteEdit.RequestFocus ();
				textNoteEdit.SetCursorVisible (true);
				// Places the cursor after the existing text so typing continues the description.
				textNoteEdit.SetSelection (textNoteEdit.Length ());

				imm = (Android.Views.InputMethods.InputMethodManager)this.GetSystemService (Context.InputMethodService);
				// AdjustResize shrinks the window when the keyboard opens so the edit field stays
				// visible above it.
				Window.SetSoftInputMode (Android.Views.SoftInput.AdjustResize);
				imm.ShowSoftInput (textNoteEdit, Android.Views.InputMethods.ShowFlags.Implicit);
			};

			operateOk.Click += delegate(object sender, EventArgs e) {

				// set TextView from Editing field, close editing panel
				textNoteEdit.ClearFocus ();
				imm.ToggleSoftInput (Android.Views.InputMethods.ShowFlags.Implicit, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);

				textNoteEdit.Visibility = ViewStates.Gone;
				operateOk.Visibility = ViewStates.Gone;
				opRotate.Visibility = ViewStates.Visible;

				// The typed text becomes the photo's description and is saved at once; there is no
				// separate cancel path.
				curPhoto.Description = textNoteEdit.Text;
				PhotoManager.SavePhoto (curPhoto);

				textNoteShow.Visibility = ViewStates.Visible;
				operateEdit.Visibility = ViewStates.Visible;
				opShare.Visibility = ViewStates.Visible;

				// The show view is refreshed from the saved photo so both text views match what
				// was stored.
				textNoteShow.Text = curPhoto.Description;
				// set operate colour
				editPanel.SetBackgroundColor (Color.Argb (0, 0, 0, 0));	
			};

			textNoteShow.SetOnTouchListener (this);


		}
		public static int PhotoToId(Photo ph) {
			return ph.ID;
		}

		void SetCounter(int start, int max)
		{
			// Produces text such as "3 <counter string> 10" for the third of ten photos, the
			// counter string coming from resources.
			counter.Text=start.ToString()+" "+Resources.GetString(Resource.String.OperateCounterString)+" "+max.ToString ();
		}
		void SetOperatePhotoText()
		{
			if (curPhoto != null)
			{
				// Copies the description into both the read view and the edit field, so entering
				// edit mode starts from the saved text.
				texttoshow = curPhoto.Description;
				textNoteShow.Text = texttoshow;
				textNoteEdit.Text = texttoshow;
			}
		}

		void ShareClick(object sender, EventArgs e)
		{
			string title = "title";
			// The caption is "FirstName LastName (relation)" built from the person's relation
			// words, then the description if present, then the shared text resource.
			Person person = PersonManager.GetPerson (PersonId);
			string myWord = ActivityHelper.GetMyWord (BaseContext, person.ID);
			string relativeText = GetString (Resources.GetIdentifier (ActivityHelper.DefineRelativeText (person.ID, person.Gender), "string", PackageName), TextView.BufferType.Normal);
			string text = string.Format ("{0} {1} ({2})\n\n", person.FirstName, person.LastName, myWord + relativeText);
			if (!string.IsNullOrEmpty (curPhoto.Description))
			{
				text = text + "\n" + curPhoto.Description + "\n\n";
			}
			text += GetString (Resource.String.ShareText);
			if (string.IsNullOrEmpty (title) || string.IsNullOrEmpty (text))
			{
				return;
			}

			// The photo is re-encoded as a JPEG at quality 100 into a fixed file name at the
			// external storage root, so each share overwrites the previous temporary file.
			Bitmap bitmap = new BitmapDrawable (curPhoto.Path).Bitmap;
			string fileName = "tempPicName.jpg";
			string sdCardPath = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
			string filePath = System.IO.Path.Combine (sdCardPath, fileName);
			using (var stream = new FileStream (filePath, FileMode.Create))
			{
				bitmap.Compress (Bitmap.CompressFormat.Jpeg, 100, stream);
			}
			bitmap.Dispose ();

			// The file URI and the read-permission flag let the receiving app open the temporary
			// JPEG; the chooser lets the user pick the target app.
			Android.Net.Uri uri = Android.Net.Uri.Parse (string.Format ("file://{0}/{1}", sdCardPath, fileName));
			Intent shareIntent = new Intent ();
			shareIntent.SetAction (Intent.ActionSend);
			shareIntent.SetType ("image/*");
			shareIntent.PutExtra (Intent.ExtraText, text);
			shareIntent.PutExtra (Intent.ExtraStream, uri);
			shareIntent.AddFlags (ActivityFlags.GrantReadUriPermission);
			StartActivity (Intent.CreateChooser (shareIntent, title));
		}



		/// <summary>
		/// Supplies one ImageView per page and keeps a table from page position to its live view so
		/// RotateCurIV can find the view shown on a page.
		/// </summary>
		public class ImageAdapter : PagerAdapter {
			Context context;
			int startPosition;
			IList<Photo> photos;
			/// <summary>
			/// Keys are page positions and values are the ImageViews currently instantiated for
			/// them; entries are added in InstantiateItem and removed in DestroyItem.
			/// </summary>
			System.Collections.Hashtable imageViews;



			public ImageAdapter (Context context, IList<Photo> photos, int startPosition) {
				this.context = context;
				this.startPosition = startPosition;
				this.photos = photos;
				imageViews = new System.Collections.Hashtable ();
			}
			public void RotateCurIV(int current_item, int angle) {
				// This needs the page's view to be instantiated, since its size is used to decode
				// and scale the bitmap.
				var imgView = (ImageView)imageViews[current_item];
				var bitmap = PhotoManager.decodeSampledBitmapFromFile (photos [current_item].Path, imgView.Width, imgView.Height);
				var ratio = (float)bitmap.Width / (float)bitmap.Height;
				// The bitmap is scaled to the view's width as its height and keeps its aspect
				// ratio; a 4000x3000 photo with ratio 1.333 in a 900-wide view becomes 1200x900.
				var newbitmap = Bitmap.CreateScaledBitmap (bitmap, (int)(imgView.Width * ratio), imgView.Width, true);
				bitmap.Recycle ();
				var matrix = new Matrix ();
				var ei = new ExifInterface (photos[current_item].Path);
				string orientation = ei.GetAttribute (ExifInterface.TagOrientation);
				// The EXIF orientation tag adds its correction to the requested angle: "6" adds
				// 90, "3" adds 180, "8" adds 270, and any other value adds nothing.
				switch(orientation){
				case "6":
					angle += 90;
					break;
				case "3":
					angle += 180;
					break;
				case "8":
					angle += 270;
					break;

				}
				matrix.PostRotate (angle);

				var rotatedBitmap = Bitmap.CreateBitmap (newbitmap, 0, 0, newbitmap.Width, newbitmap.Height, matrix, true);
				// CreateBitmap can return the source bitmap itself, so the scaled copy is recycled
				// only when a new bitmap was made.
				if (rotatedBitmap != newbitmap)
					newbitmap.Recycle ();
				imgView.SetImageBitmap (rotatedBitmap);

			}

			public override int Count //получить количество в фотографиях.
			{	
				get { return photos.Count (); }
			}

			/// <summary>
			/// InstantiateItem returns the ImageView itself as the page key, so a view matches its
			/// key only when they are the same object.
			/// </summary>
			public override bool IsViewFromObject (View view, Java.Lang.Object @object) {
				return view == (ImageView)@object;
			}



			public override Java.Lang.Object InstantiateItem (ViewGroup container, int position) {
				ImageView imageView = new ImageView (context);
				imageView.SetPadding (0, 0, 0, 0);
				imageView.SetScaleType (ImageView.ScaleType.FitCenter);

				// The image loads asynchronously into the view, and rotation later replaces it
				// with a bitmap decoded directly from the file.
				PhotoManager.LoadFileAsyncImage(context, photos[position].Path,imageView, 0, false); 

				container.AddView (imageView, 0);
				// If the position already has an entry, Add throws and the empty catch leaves the
				// existing entry in the table.
				try {
					imageViews.Add (position, imageView);

				}
				catch
				{
				}
				return imageView;
			}

			public override void DestroyItem (ViewGroup container, int position, Java.Lang.Object @object) {
				container.RemoveView ((ImageView)@object);
				imageViews.Remove (position);
			}
		}

		public bool OnTouch(View view, MotionEvent e)
		{
			// Dragging resizes the note view: at touch-down _yDelta = -Y - height, and each move
			// sets height = |-Y - _yDelta|. Down at Y=1000 with height 200 gives _yDelta = -1200,
			// and moving to Y=950 gives height 250, so dragging up grows the note.
			var Y = (int)e.RawY;
			switch (e.Action & MotionEventActions.Mask)
			{
				case MotionEventActions.Down:
					// The cast assumes the touched view sits in a LinearLayout.
					LinearLayout.LayoutParams lParamsDown = (LinearLayout.LayoutParams) view.LayoutParameters;
					_yDelta = (Y*-1) - lParamsDown.Height;
					break;
				case MotionEventActions.Move:
					LinearLayout.LayoutParams layoutParams = (LinearLayout.LayoutParams) view.LayoutParameters;
					layoutParams.Height = Math.Abs((Y*-1) - _yDelta);
					textNoteShow.LayoutParameters = layoutParams;
					var parent = (LinearLayout)textNoteShow.Parent;
					// The height is capped at the parent layout's height so the note cannot grow
					// past its panel.
					if (textNoteShow.LayoutParameters.Height > parent.Height)
					{
						textNoteShow.LayoutParameters.Height = parent.Height;
					}
					break;
				case MotionEventActions.Up:
					break;
				case MotionEventActions.PointerDown:
					break;
				case MotionEventActions.PointerUp:
					break;
			}
			editPanel.Invalidate();
			// Returning true consumes the whole gesture so this listener also receives the move
			// events.
			return true;
		}
	}
}
