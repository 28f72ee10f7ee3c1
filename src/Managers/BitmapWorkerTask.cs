/*
 * Decodes a downsampled bitmap off the UI thread and puts it into an ImageView. DoInBackground
 * picks the source from the argument count: one argument is a file path, two are a Resources
 * object and a resource ID, and both are decoded through PhotoManager at reqWidth by reqHeight.
 * OnPostExecute runs on the UI thread, rotates file bitmaps by their EXIF orientation, and passes
 * the result to SetImageToView, which applies the chosen image style. The size fields must be set
 * before Execute.
 */
using System;
using System.Linq;

using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Widget;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;


namespace Drevo.Managers
{
	public class BitmapWorkerTask : AsyncTask {
		/// <summary>
		/// A weak reference lets the view be collected while the task is pending; if it has been
		/// collected, the result is dropped in OnPostExecute.
		/// </summary>
		private readonly WeakReference<ImageView> imageViewReference;

		private Context ac;
		/// <summary>
		/// Set only for file sources; a non-empty value is what makes OnPostExecute read EXIF data
		/// from the same path.
		/// </summary>
		public string path;
        private int imageStyle = 0;
		private bool nocache;


		public int reqWidth = 100;
		public int reqHeight = 100;

		/// <summary>
		/// Initializes a new instance of the <see cref="Drevo.Managers.BitmapWorkerTask"></see> class.
		/// </summary>
		/// <param name="imageView">Image view.</param>
		/// <param name="ac">Ac.</param>
        /// <param name="imageStyle">0 - the bitmap as it is, 1 - with rounded corners, 2 - in a layer</param>
        public BitmapWorkerTask(ImageView imageView, Context ac, int imageStyle = 0, bool nocache = false)
        {
            imageViewReference = new WeakReference<ImageView>(imageView);

            this.ac = ac;
            this.imageStyle = imageStyle;
            this.nocache = nocache;
        }

        protected override Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params)
        {
            if (@params.Length < 2)
            {
                this.path = (string)@params[0];
                return PhotoManager.decodeSampledBitmapFromFile(path, reqWidth, reqHeight);
            }
            else
            {
                return PhotoManager.decodeSampledBitmapFromResource((Resources)@params[0], (int)@params[1], reqWidth, reqHeight);
            }
        }

        private void SetImageToView(int imageStyle, ImageView iv, Bitmap bitmap)
        { 
            switch (imageStyle) {
                case 0:
                    iv.SetImageBitmap(bitmap);
                    break;
                case 1:
                    	// Style 1 requires the view to have a Tag, because ToString is called on
                    	// it.
                    	string tag = iv.Tag.ToString ();
                    	// For a 540-pixel-wide bitmap, the tag "personAvatar" gives 540/54 = 10,
                    	// and any other tag gives 540/11.5 = 46.95, truncated to 46.
                    	int radius = tag == "personAvatar" ? bitmap.Width/54 : (int)(bitmap.Width/11.5);
                		// IDs whose decimal text is shorter than four characters use the tag as
                		// the name instead, and nocache replaces either with "nocache".
                		string name = iv.Id.ToString ().Count() < 4 ? tag : iv.Id.ToString ();
                		name = this.nocache ? "nocache" : name;

                		// Half the width as radius makes the image round, overriding the tag-based
                		// radius, for example 270 for a 540-pixel bitmap.
                		if (iv.Id == Resource.Id.curImage) radius = bitmap.Width/2;

                        var ad = new LayerDrawable(
                            new Drawable[] { AndroidViewsHelper.RoundCornered(ac, name, new BitmapDrawable(bitmap), radius) }
                        );

                        iv.SetImageDrawable(ad);
                    break;
                case 2:
                        var adr = new LayerDrawable(
                            new Drawable[] { new BitmapDrawable(bitmap) }
                        );

                     try { 
                        iv.SetImageDrawable(adr);
                     } catch {
                     	// Nothing here!
                     }

                    break;
                default:
                    break;
            }
        }


        protected override void OnPostExecute(Java.Lang.Object result)
		{
			var bitmap = (Bitmap)result;

			// The bitmap is null when decoding produced nothing, and then the view is left
			// unchanged.
			if (imageViewReference != null && bitmap != null)
			{
				ImageView imageView = null;
				imageViewReference.TryGetTarget(out imageView);
				if (imageView != null)
				{
					try {
						if (!string.IsNullOrEmpty(this.path)) {
							var matrix = new Matrix ();

							var exif = new ExifInterface (path);

							string orientation = exif.GetAttribute (ExifInterface.TagOrientation);
		
							switch (orientation) {
							case "3":
							case "6":
							case "8":
								// EXIF orientations 3, 6 and 8 map to 180, 90 and 270 degrees; 1
								// and any other value keep the bitmap as decoded.
								matrix.PreRotate (orientation == "3" ? 180 : orientation == "6" ? 90 : 270);

								// A new bitmap is created with the rotation applied, so for 90 and
								// 270 degrees its width and height are swapped.
								bitmap = Bitmap.CreateBitmap (bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, false);

								matrix.Dispose ();
								matrix = null;
								break;
							case "1":
								break;
							default:
								break;
							}
						}
					} catch {
						// Nothing here!
					}

					SetImageToView(imageStyle, imageView, bitmap);
				}
			}
		}
	}
}
