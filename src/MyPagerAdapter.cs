/*
 * Serves a fixed array of fragments to a view pager, one page for each element, in array order.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Drevo
{
	internal class MyPagerAdapter : FragmentPagerAdapter
	{
		private Android.Support.V4.App.Fragment[] fragslist;

		public MyPagerAdapter (FragmentManager fm, Android.Support.V4.App.Fragment[] fragslist) : base (fm)
		{
			this.fragslist = fragslist;
		}

		/// <summary>
		/// The page index is used directly as the array index.
		/// </summary>
		public override Android.Support.V4.App.Fragment GetItem (int pos)
		{
			return fragslist[pos];
		}

		public override int Count {
			get {
				return fragslist.Length;
			}
		}
	}
}
