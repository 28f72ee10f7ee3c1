using Android.Graphics;
using Android.Util;

namespace Drevo
{
	/// <summary>
	/// The app's bitmap cache. Its size is in kilobytes, so each bitmap counts its kilobytes.
	/// </summary>
	public class LRUNew : LruCache
	{
		public LRUNew(int maxSize) : base(maxSize)
		{
		}

		protected override int SizeOf(Java.Lang.Object key, Java.Lang.Object value)
		{
			return ((Bitmap)value).ByteCount / 1024;
		}
	}
}
