/*
 * Serves as the launcher activity: it applies the language saved in preferences to this context's
 * resources and then starts HomeScreen. NoHistory keeps it off the back stack.
 */
using System.Text;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Preferences;
using Android.Util;
using UniversalImageLoader.Core;

namespace Drevo
{
	[Activity(Theme = "@style/Theme.Splash",MainLauncher = true, NoHistory = true, ScreenOrientation = ScreenOrientation.Portrait)]
	public class SplashScreen : Activity
	{
		protected override void OnCreate(Android.OS.Bundle bundle)
		{
			base.OnCreate(bundle);
			this.SetLocale ();

			var intent = new Intent(this, typeof(HomeScreen));
			intent.AddFlags(ActivityFlags.NewTask);
			StartActivity(intent);
		}

		public void SetLocale() {
			// An empty or missing "key_language" preference leaves the device locale in place.
			string lang = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences (this).GetString ("key_language", "");

			if (lang.Length != 0) {
				// The stored string is used as the language code for the new locale, and
				// UpdateConfiguration applies it with the current display metrics.
				var locale = new Java.Util.Locale (lang);
				DisplayMetrics dm = this.Resources.DisplayMetrics;
				Configuration conf = this.Resources.Configuration;
				conf.Locale = locale;
				this.Resources.UpdateConfiguration (conf, dm);
			}
		}
	}
}
