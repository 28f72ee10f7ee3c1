/*
 * View and drawable helpers: rounded cached bitmaps, recoloring a number picker, turning date
 * fields into a date plus mask code, showing the keyboard, styling the action bar and layering
 * vignette overlays. SetDates validates the year and day text, derives a mask from the missing
 * parts and writes the date and mask to an event or a person, chosen by the types code. The
 * vignette helpers expect the ImageView to hold a LayerDrawable whose first layer is the picture.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Java.Lang.Reflect;
using System;
using System.Linq;

namespace Drevo
{
	public static class AndroidViewsHelper
	{
		public static BitmapDrawable RoundCornered(Context ac, string idCacheKey, BitmapDrawable scaledBitmap, int roundPx)
		{
			var app = (DrevoApp)ac.ApplicationContext;

			// A cached bitmap is returned as is, whatever roundPx is passed; the key "nocache"
			// always redraws and is never stored.
			Bitmap bitmap = app.GetBitmapFromMemCache(idCacheKey);
			Bitmap input;
			if (bitmap == null || idCacheKey == "nocache")
			{
				input = scaledBitmap.Bitmap;
				bitmap = Bitmap.CreateBitmap(input.Width, input.Height, Bitmap.Config.Argb8888);
			}
			else
			{
				return new BitmapDrawable(bitmap);
			}

			Canvas canvas = new Canvas(bitmap);
			Paint paint = new Paint();
			Rect rect = new Rect(0, 0, input.Width, input.Height);
			RectF rectF = new RectF(rect);

			paint.AntiAlias = true;
			canvas.DrawARGB(0, 0, 0, 0);
			paint.Color = Android.Graphics.Color.Blue;
			// The opaque rounded rectangle acts as a mask: with SrcIn the bitmap is kept only
			// where the rectangle was drawn, so the corners stay transparent and the blue itself
			// never shows.
			canvas.DrawRoundRect(rectF, roundPx, roundPx, paint);

			paint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.SrcIn));
			canvas.DrawBitmap(input, rect, rect, paint);

			BitmapDrawable dres = new BitmapDrawable(bitmap);
			if (idCacheKey != "nocache")
			{
				app.AddBitmapToMemoryCache(idCacheKey, bitmap);
			}

			return dres;
		}

		public static bool SetNumberPickerTextColor(this NumberPicker numberPicker, Color color)
		{
			var count = numberPicker.ChildCount;
			for (var i = 0; i < count; i++)
			{
				var child = numberPicker.GetChildAt(i);

				// Only a child whose type is exactly EditText matches. The wheel's paint is a
				// private field reached through Java reflection, so both the wheel numbers and the
				// edit text take the color.
				if (child.GetType() == typeof (EditText))
				{
					var selectorWheelPaintField = numberPicker.Class.GetDeclaredField("mSelectorWheelPaint");
					selectorWheelPaintField.Accessible = true;
					((Paint) selectorWheelPaintField.Get(numberPicker)).Color = color;
					((EditText) child).SetTextColor(color);
					numberPicker.Invalidate();
					return true;
				}
			}
			return false;
		}

		private static bool ValidateYear(int year)
		{
			// Accepts 1700 through 2050 inclusive, plus 0, which SetDates treats as a missing
			// year; the day check likewise accepts 1 through 31 or 0.
			return System.Linq.Enumerable.Contains(System.Linq.Enumerable.Range(1700, 2050 - 1700 + 1), year) || year == 0;
		}

		private static bool ValidateDay(int day)
		{
			return System.Linq.Enumerable.Contains(System.Linq.Enumerable.Range(1, 31), day) || day == 0;
		}

		private static bool ShowWarnToast(Activity ac)
		{
			Toast.MakeText(ac, ac.Resources.GetString(Resource.String.FailedParseDateFromString), ToastLength.Long).Show();
			return false;
		}

		public static bool SetDates(Activity ac, int types, string year, int month, string day, Event ev = null, Person person = null)
		{
			int mask = 0;
			int iyear = 0;
			int iday = 0;

			if (string.IsNullOrEmpty(year))
			{
				year = "0";
			}
			if (string.IsNullOrEmpty(day))
			{
				day = "0";
			}

			try
			{
				// Text that is not a number or is out of the short range counts as 0, so it is
				// treated as missing rather than rejected.
				iyear = short.Parse(year);
			}
			catch
			{
				iyear = 0;
			}

			try
			{
				iday = short.Parse(day);
			}
			catch
			{
				iday = 0;
			}

			if (!ValidateYear(iyear) || !ValidateDay(iday))
			{
				return ShowWarnToast(ac);
			}

			// Missing year adds 100, missing month 10, missing day 1. A known year and day with no
			// month gives 10, which becomes 11 and drops the day: year 1990, no month, day 15 ends
			// as year-only.
			if (iyear == 0)
			{
				mask += 100;
			}
			
			if (iday == 0)
			{
				mask += 1;
			}
			
			if (month == 0)
			{
				mask += 10;
			}

			if (mask == 10)
			{
				mask = 11;
				iday = 0;
			}
			
			switch (mask)
			{
				case (int)MASKS.DAY:
				case (int)MASKS.MONTH:
				case 11:
					// Missing parts default to 1 so a DateTime can be built; 1990 with mask 11 is
					// stored as 1 January 1990. A day past the month's end, or a month DateTime
					// rejects, throws and reaches the warning below.
					if (iday == 0)
					{
						iday = 1;
					}
					
					if (month == 0)
					{
						month = 1;
					}

					try
					{
						var date = new DateTime(iyear, month, iday);

						// Types 4 and 5 write to person and the event codes to ev, so the matching
						// argument must be passed; a null target throws inside the try and shows
						// the warning, and an unlisted type stores nothing yet returns true.
						switch (types)
						{
						case (int)EVENTS_DATES_TYPES.FROM_DATE:
							ev.FromDate = date;
							ev.FromDateMask = mask;
							break;
						case (int)EVENTS_DATES_TYPES.TO_DATE:
							ev.ToDate = date;
							ev.ToDateMask = mask;
							break;
						case (int)EVENTS_DATES_TYPES.DEFAULT_DATE:
							ev.Date = date;
							ev.DateMask = mask;
							break;
							// person birth date
						case 4:
							person.BirthDate = date;
							person.BirthDateMask = mask;
							break;
							// person death date
						case 5:
							person.DeathDate = date;
							person.DeathDateMask = mask;
							break;
						}
					}
					catch
					{
						return ShowWarnToast(ac);
					}
					return true;

				// With all three parts missing the date is reset to DateTime's default with mask
				// 4; either range code clears both the from and the to end.
				case 111:
					if (types == (int)EVENTS_DATES_TYPES.FROM_DATE || types == (int)EVENTS_DATES_TYPES.TO_DATE)
					{
						ev.FromDate = new DateTime();
						ev.FromDateMask = 4;
						ev.ToDate = new DateTime();
						ev.ToDateMask = 4;
					}
					else if (types == (int)EVENTS_DATES_TYPES.DEFAULT_DATE)
					{
						ev.Date = new DateTime();
						ev.DateMask = 4;
					}
					else if (types == 4)
					{
						person.BirthDate = new DateTime();
						person.BirthDateMask = 4;
					}
					else if (types == 5)
					{
						person.DeathDate = new DateTime();
						person.DeathDateMask = 4;
					}
					return true;

				default:
					Toast.MakeText(ac, ac.Resources.GetString(Resource.String.FailedParseDateFromString), ToastLength.Long).Show();
					return false;
			}
		}

		public static InputMethodManager FastInput(EditText editText, Activity ac)
		{
			// Focuses the field with the caret at the end, resizes the window for the keyboard,
			// shows it and returns the manager it used.
			editText.RequestFocus();
			editText.SetSelection(editText.Length());
			var keyb = (InputMethodManager)ac.GetSystemService(Context.InputMethodService);
			ac.Window.SetSoftInputMode(SoftInput.AdjustResize);
			keyb.ShowSoftInput(editText, ShowFlags.Implicit);
			return keyb;
		}

		private static string AppFont
		{
			get { return ""; }
		}

		public static void FormatABTitle(Activity ac, TextView tv = null)
		{
			// The asset font is applied only when AppFont is non-empty; with no TextView given,
			// the system action bar title is styled and its parent made unclickable.
			if (!string.IsNullOrEmpty(AppFont))
			{
				var font = Typeface.CreateFromAsset(ac.Assets, AppFont);
				if (tv == null)
				{
					int titleId = ac.Resources.GetIdentifier("action_bar_title", "id", "android");
					tv = (TextView)ac.FindViewById(titleId);

					var titleParent = (View)tv.Parent;
					titleParent.Clickable = false;
				}
				tv.SetTypeface(font, TypefaceStyle.Normal);
			}
		}

		public static void FormatBackABButton(Activity ac)
		{
			// After swapping and padding the home icon, the parent's first child is treated as the
			// up indicator and its width set to 0 so it takes no space.
			var iv = (ImageView)ac.FindViewById(Android.Resource.Id.Home);
			iv.SetImageResource(Resource.Drawable.icAB);
			iv.SetPadding(20, 0, 15, 0);

			var rl = (ViewGroup)iv.Parent;
			var upIndicator = rl.GetChildAt(0);
			var lp = (FrameLayout.LayoutParams)upIndicator.LayoutParameters;
			lp.Width = 0;
			upIndicator.LayoutParameters = lp;
		}

		public static void FormatABTab(Activity ac, ActionBar.Tab tab)
		{
			if (!string.IsNullOrEmpty(AppFont))
			{
				var font = Typeface.CreateFromAsset(ac.Assets, AppFont);
				var tabTextView = new TextView(ac);
				tabTextView.SetTextColor(Android.Graphics.Color.White);
				tabTextView.SetTextSize(Android.Util.ComplexUnitType.Sp, 16f);
				tabTextView.SetTypeface(font, TypefaceStyle.Bold);

				tab.SetCustomView(tabTextView);
			}
		}

		public static Drawable AddVignette(ImageView iv)
		{
			var res = (LayerDrawable)iv.Drawable;
			try
			{
				// Keeps only the first layer and puts a fresh vignette over it; on failure the
				// current drawable comes back unchanged, and the caller has to apply the result.
				return new LayerDrawable(new Drawable[] {res.GetDrawable(0), GradientVignette});
			}
			catch
			{
				return res;
			}
		}

		public static Drawable AddCircleVignette(ImageView iv)
		{
			var res = (LayerDrawable)iv.Drawable;
			try
			{
				return new LayerDrawable(new Drawable[] { res.GetDrawable(0), GradientCircleVignette });
			}
			catch
			{
				return res;
			}
		}

		public static Drawable RemoveVignette(ImageView iv)
		{
			var res = (LayerDrawable)iv.Drawable;
			try
			{
				return new LayerDrawable(new Drawable[] {res.GetDrawable(0)});
			}
			catch
			{
				return res;
			}
		}

		public static void CreatePressedVignetteBackground(ImageView iv, Drawable dr)
		{
			// Pressed is added before enabled because a StateListDrawable uses the first state
			// that matches; in the other order a pressed, enabled view would match enabled and
			// never show the vignette.
			var pdDrawable = new LayerDrawable(new Drawable[] {new ColorDrawable(Android.Graphics.Color.ParseColor("#3A6B93")), dr, GradientVignette});
			var otDrawable = new LayerDrawable(new Drawable[] {new ColorDrawable(Android.Graphics.Color.ParseColor("#3A6B93")), dr});

			StateListDrawable states = new StateListDrawable();
			states.AddState(new int[] { Android.Resource.Attribute.StatePressed }, pdDrawable);
			states.AddState(new int[] { Android.Resource.Attribute.StateEnabled }, otDrawable);

			iv.Background = states;
		}

		public static void CreatePressedHighlightBackground<TView>(Context ac, TView iv)
		{
			var pdDrawable = new LayerDrawable(new Drawable[] { new ColorDrawable(Android.Graphics.Color.ParseColor("#4Dffffff")) });
			var otDrawable = new LayerDrawable(new Drawable[] { new ColorDrawable(Android.Graphics.Color.Transparent) });

			// The view is cast to ImageView at run time, so TView has to be one.
			StateListDrawable states = new StateListDrawable();
			states.AddState(new int[] { Android.Resource.Attribute.StatePressed }, pdDrawable);
			states.AddState(new int[] { Android.Resource.Attribute.StateEnabled }, otDrawable);
			((object)iv as ImageView).Background = states;
		}

		public static GradientDrawable GradientVignette
		{
			get
			{
				// Each read builds a new drawable, so views never share one instance or its state;
				// it runs from clear at the center to mostly opaque black at the edge.
				var gd = new GradientDrawable();
				gd.SetShape(ShapeType.Rectangle);
				gd.SetColors(new int[] { (int)Android.Graphics.Color.ParseColor("#00000000"), (int)Android.Graphics.Color.ParseColor("#c8000000") });
				gd.SetGradientType(GradientType.RadialGradient);
				gd.SetGradientRadius(580f);
				gd.SetCornerRadius(16f);
				return gd;
			}
		}

		public static GradientDrawable GradientCircleVignette
		{
			get
			{
				var gd = new GradientDrawable();
				gd.SetShape(ShapeType.Oval);
				gd.SetColors(new int[] { (int)Android.Graphics.Color.ParseColor("#00000000"), (int)Android.Graphics.Color.ParseColor("#c8000000") });
				gd.SetGradientType(GradientType.RadialGradient);
				gd.SetGradientRadius(580f);
				return gd;
			}
		}
	}
}
