/*
 * Static helpers shared by the screens: a network check, captions for relatives keyed by integer
 * codes, date text chosen by a mask code, the person name in the action bar, and sizing a list
 * view to its rows. DefineRelativeText folds person codes onto keys of RelativeStrings.
 * FormatBymask reads the mask codes that AndroidViewsHelper.SetDates stores.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Net;
using Java.Util;
using System.Collections;
using Drevo.Managers;
using System.Linq;

namespace Drevo
{
    public static class ActivityHelper
    {
		public static bool IsInternetAvailable(Context context)
		{
			var connectivityManager = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
			// ActiveNetworkInfo is null when no network is up, and the check below turns that into
			// false.
			var activeConnection = connectivityManager.ActiveNetworkInfo;
			return (activeConnection != null) && activeConnection.IsConnected;
		}

		public static Hashtable RelativeStrings
		{
			get 
			{
				// A fresh table with 29 entries is built on every read; a key that is not listed
				// reads as null.
				var ht = new Hashtable(29);
				ht.Add(111, "Spouse");
				ht.Add(112, "Husband");
				ht.Add(113, "Wife");
				ht.Add(1, "Me");
				ht.Add(21, "Pa");
				ht.Add(22, "Ma");
				ht.Add(31, "GPa");
				ht.Add(32, "GMa");
				ht.Add(33, "GPa");
				ht.Add(34, "GMa");
				ht.Add(41, "GGPa");
				ht.Add(42, "GGMa");
				ht.Add(43, "GGPa");
				ht.Add(44, "GGMa");
				ht.Add(45, "GGPa");
				ht.Add(46, "GGMa");
				ht.Add(47, "GGPa");
				ht.Add(48, "GGMa");
				ht.Add(100, "MyChild");
				ht.Add(1002, "MeSis");
				ht.Add(1001, "MeBro");
				ht.Add(21002, "PaSis");
				ht.Add(21001, "PaBro");
				ht.Add(22002, "MaSis");
				ht.Add(22001, "MaBro");
				ht.Add(31002, "GPaSis");
				ht.Add(31001, "GPaBro");
				ht.Add(32002, "GMaSis");
				ht.Add(32001, "GMaBro");
				return ht;
			}
		}

		public static string FormatBymask(DateTime date, int mask, string text = "", string locale = "")
		{
			string ret = "";
			// Masks 4 and 111 return the caller's text in place of a date; 2, 3 and any unlisted
			// mask return an empty string.
			switch (mask)
			{
				case (int)MASKS.DAY:
					ret = locale == "ru" ? date.ToString("dd.MM.yyyy") : date.ToString("MM.dd.yyyy");
					break;
				case (int)MASKS.MONTH:
					ret = date.ToString("MM.yyyy");
					break;
				case 11:
					ret = date.Year.ToString();
					break;
				case 4:
				case 111:
					ret = text;
					break;
				case 2:
				case 3:
					break;
			}
			return ret;
		}

		public static void SetActionBarTitle(TextView ABTitle, Person person, string locale = "")
		{
			// For "ru" the last name leads. Both parts are title-cased with the current thread
			// culture, and the space is added only after a non-empty first part, so a lone second
			// part gets no leading space.
			var first = locale != "ru" ? person.FirstName : person.LastName;
			var second = locale != "ru" ? person.LastName : person.FirstName;
			var textInfo = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo;

			if (string.IsNullOrEmpty(first))
			{
				first = "";
			}

			if (string.IsNullOrEmpty(second))
			{
				second = "";
			}

			if (first.Length > 0)
			{
				first += " ";
			}

			ABTitle.SetText((textInfo.ToTitleCase(first) + textInfo.ToTitleCase(second)), TextView.BufferType.Normal);
		}

		public static void SetListViewHeightBasedOnChildren(ListView lv, int maxnum = 4)
		{
			var adapt = lv.Adapter;
			if (adapt == null)
			{
				return;
			}

			int totalHeight = 0;
			View view = null;
			int i;
			// At most maxnum rows are measured, each reusing the previous row view; 3 rows of 50
			// px with a 2 px divider give 150 + 2 * 2 = 154.
			for (i = 0; i < adapt.Count && i < maxnum; i += 1)
			{
				view = adapt.GetView(i, view, lv);
				if (i == 0)
				{
					view.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
				}
				view.Measure(ViewGroup.LayoutParams.MatchParent, 0);
				totalHeight += view.MeasuredHeight;
			}
			var ps = lv.LayoutParameters;
			ps.Height = totalHeight + lv.DividerHeight * (i - 1);
			lv.LayoutParameters = ps;
			lv.RequestLayout();
		}

		public static string GetMyWord(Context con, int id)
		{
			// Even ids pick the grandmother string and odd ids the grandfather one; id 1 and ids
			// of 100 or more give an empty word, the others a trailing space.
			string word = (id % 2 == 0) ? con.GetString(Resource.String.relgrandmother) : con.GetString(Resource.String.relgrandfather);
			if (id >= 100 || id == 1)
			{
				word = "";
			}
			else
			{
				word += " ";
			}

			return word;
		}

		public static string DefineRelativeText(int pid, int gender)
		{
			int relId = 0;
			// Each range of ten codes collapses to one table key: gender 0 takes the key ending in
			// 001, any other gender the one ending in 002, so pid 33005 with gender 1 gives 31002.
			if (pid >= 100 && pid <= 110)
			{
				relId = 100;
			}
			else if (pid >= 1001 && pid <= 1010)
			{
				relId = (gender == 0) ? 1001 : 1002;
			}
			else if (pid >= 21001 && pid <= 21010)
			{
				relId = (gender == 0) ? 21001 : 21002;
			}
			else if (pid >= 22001 && pid <= 22010)
			{
				relId = (gender == 0) ? 22001 : 22002;
			}
			else if ((pid >= 31001 && pid <= 31010) || (pid >= 33001 && pid <= 33010))
			{
				relId = (gender == 0) ? 31001 : 31002;
			}
			else if ((pid >= 32001 && pid <= 32010) || (pid >= 34001 && pid <= 34010))
			{
				relId = (gender == 0) ? 32001 : 32002;
			}
			else
			{
				relId = pid;
			}

			return (string)RelativeStrings[relId];
		}
    }
}
