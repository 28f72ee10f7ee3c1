using System;
using System.Collections.Generic;
using System.Linq;

using Android.Graphics;

using Android.Widget;
using Android.Graphics.Drawables;
using Android.Views;

using Android.Content.Res;
using Android.Content;

using Android.OS;

using Android.Media;

using Java.Lang;

using Android.Renderscripts;

namespace Drevo.Managers
{
	public static class PhotoManager
	{
		public static List<BitmapWorkerTask> taskList;

		static PhotoManager ()
		{

		}

		public static Photo GetPhoto(int id)
		{
			return PhotoRepository.GetPhoto (id);
		}

        public static List<Photo> GetPhotos(int id)
		{
			return new List<Photo> (PhotoRepository.GetPhotos (id));
		}

        public static IList<Photo> GetPhotos()
		{
			return new List<Photo> (PhotoRepository.GetPhotos ());
		}

        public static int SavePhoto(Photo item)
		{
			return PhotoRepository.SavePhoto (item);
		}

        public static int DeletePhoto(int id)
		{
			return PhotoRepository.DeletePhoto (id);
		}

        public static int DeletePhoto(Photo item)
		{
			return PhotoRepository.DeletePhoto (item);
		}

		/// <summary>
		/// Calculation of sample size
		/// </summary>
		/// <param name="options">Options.</param>
		/// <param name="reqWidth">Req width.</param>
		/// <param name="reqHeight">Req height.</param>
		private static int calculateInSampleSize (BitmapFactory.Options options, int reqWidth, int reqHeight)
		{
			if (reqWidth < 5 || reqHeight < 5) {
				reqWidth = 400;
				reqHeight = 400;
			} 
			int height = options.OutHeight;
			int width = options.OutWidth;
			int inSampleSize = 1;
			// If the value is higher, the data will be more easier
			if (height > reqHeight || width > reqWidth) {
				int halfHeight = height / 2;
				int halfWidth = width / 2;

				while ((halfHeight  / (double)inSampleSize) > reqHeight 
					&& (halfWidth / (double)inSampleSize) > reqWidth) {
					inSampleSize *= 2;
				}
			}
			return inSampleSize;
		}

		/// <summary>
		/// Decodes the sampled bitmap from file.
		/// </summary>
		/// <returns>The sampled bitmap from file.</returns>
		/// <param name="filepath">Filepath.</param>
		/// <param name="reqWidth">Req width.</param>
		/// <param name="reqHeight">Req height.</param>
		public static Bitmap decodeSampledBitmapFromFile(string filepath, int reqWidth, int reqHeight)
		{
			var options = new BitmapFactory.Options ();
			options.InJustDecodeBounds = true;

			BitmapFactory.DecodeFile (filepath, options);

			options.InSampleSize = calculateInSampleSize (options, reqWidth, reqHeight);

			options.InJustDecodeBounds = false;

			return BitmapFactory.DecodeFile (filepath, options);
		}

		/// <summary>
		/// Decode the specified images from resources.
		/// </summary>
		/// <returns>The decode.</returns>
		/// <param name="res">Res.</param>
		/// <param name="id">Identifier.</param>
		/// <param name="reqWidth">Req width.</param>
		/// <param name="reqHeight">Req height.</param>
		public static Bitmap decodeSampledBitmapFromResource(Resources res, int id, int reqWidth, int reqHeight)
		{
			var options = new BitmapFactory.Options ();
			options.InJustDecodeBounds = true;

			BitmapFactory.DecodeResource (res, id, options);

			options.InSampleSize = calculateInSampleSize (options, reqWidth, reqHeight);

			options.InJustDecodeBounds = false;

			return BitmapFactory.DecodeResource (res, id, options);
		}

		/// <summary>
		/// This function blurs background image for splashscreen
		/// </summary>
		/// <returns>The blurred image.</returns>
		/// <param name="radius">Radius.</param>
		/// <param name="res">Res.</param>
		/// <param name="context">Context.</param>
		public static Drawable CreateBlurredImage (int radius, Resources res, Context context) 
		{
			var bmp = BitmapFactory.DecodeResource( res, Resource.Drawable.bg_fon );

			// create a duplicate bitmap to be blurred
			var dup = Bitmap.CreateBitmap (bmp);

			// create a rendering context 
			var rs = RenderScript.Create (context);

			// create an allocation from the source bitmap 
			var allIn = Allocation.CreateFromBitmap (rs, bmp, Allocation.MipmapControl.MipmapFull, AllocationUsage.Script); 

			// create an output allocation from the duplicate bitmap 
			var allOut = Allocation.CreateTyped (rs, allIn.Type); 

			// set the blur intrinsic 
			var blur = ScriptIntrinsicBlur.Create (rs, Android.Renderscripts.Element.U8_4 (rs));

			// set the input and radius of the filter 
			blur.SetInput(allIn);
			blur.SetRadius (radius);

			// blur the image
			blur.ForEach (allOut); 

			// copy the blurred image to the duplicate bitmap 
			allOut.CopyTo (dup);

			// create a bitmap drawable using the blurred bitmap
			var drawable = new BitmapDrawable (res, dup);

			// release the rendering objects
			blur.Destroy ();
			allOut.Destroy ();
			allIn.Destroy ();
			rs.Destroy ();

			return drawable;
		}

		/// <summary>
		/// Loads the res async image.
		/// </summary>
		/// <param name="ac">Ac.</param>
		/// <param name="id">Identifier.</param>
		/// <param name="imageView">Image view.</param>
		public static void LoadResAsyncImage(Context ac, int id, ImageView curImage, int imageStyle = 0)
		{
			var task = new BitmapWorkerTask (curImage, ac, imageStyle, false);
		
			task.reqWidth = curImage.Width;
			task.reqHeight = curImage.Height;

			task.Execute (ac.Resources, id);
		}

		public static void LoadFileAsyncImage(Context ac, string path, ImageView curImage, int imageStyle, bool nocache = false)
		{
			var task = new BitmapWorkerTask (curImage, ac, imageStyle, nocache);

			task.reqWidth = curImage.Width;
			task.reqHeight = curImage.Height;

  
			task.Execute (path);
		}
	}
}
