// Stand-in for the Universal Image Loader binding (UniversalImageLoader.Core, .Assist,
// .Listener): it decodes a file:// image into the view at once, turned by its EXIF orientation,
// and reports to the listeners.
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using UniversalImageLoader.Core.Assist;
using UniversalImageLoader.Core.Listener;

namespace UniversalImageLoader.Core
{
    public class ImageLoaderConfiguration : Java.Lang.Object
    {
        public static ImageLoaderConfiguration CreateDefault(Context context) { return new ImageLoaderConfiguration(); }
    }

    public class DisplayImageOptions : Java.Lang.Object
    {
        internal int ImageOnLoading;
        internal int ImageOnFail;
        internal bool ConsiderExif;

        public class Builder : Java.Lang.Object
        {
            readonly DisplayImageOptions options = new DisplayImageOptions();

            public Builder ShowImageOnLoading(int imageRes) { options.ImageOnLoading = imageRes; return this; }

            public Builder ShowImageOnFail(int imageRes) { options.ImageOnFail = imageRes; return this; }

            public Builder CacheInMemory(bool cacheInMemory) { return this; }

            public Builder CacheOnDisk(bool cacheOnDisk) { return this; }

            public Builder ConsiderExifParams(bool considerExifParams) { options.ConsiderExif = considerExifParams; return this; }

            public Builder BitmapConfig(Bitmap.Config bitmapConfig) { return this; }

            public DisplayImageOptions Build() { return options; }
        }
    }

    public class ImageLoader : Java.Lang.Object
    {
        public static ImageLoader Instance { get; } = new ImageLoader();

        public void Init(ImageLoaderConfiguration configuration) { }

        public void DisplayImage(string uri, ImageView imageView, DisplayImageOptions options, IImageLoadingListener listener, IImageLoadingProgressListener progressListener)
        {
            listener.OnLoadingStarted(uri, imageView);
            if (options.ImageOnLoading != 0) imageView.SetImageResource(options.ImageOnLoading);
            var path = uri.StartsWith("file://") ? uri.Substring(7) : uri;
            var bitmap = BitmapFactory.DecodeFile(path);
            if (bitmap == null)
            {
                if (options.ImageOnFail != 0) imageView.SetImageResource(options.ImageOnFail);
                listener.OnLoadingFailed(uri, imageView, new FailReason("DECODING_ERROR"));
                return;
            }
            var orientation = new Android.Media.ExifInterface(path).GetAttribute(Android.Media.ExifInterface.TagOrientation);
            int degrees = orientation == "6" ? 90 : orientation == "3" ? 180 : orientation == "8" ? 270 : 0;
            if (options.ConsiderExif && degrees != 0)
            {
                var matrix = new Matrix();
                matrix.PostRotate(degrees);
                bitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);
            }
            progressListener.OnProgressUpdate(uri, imageView, 1, 1);
            imageView.SetImageBitmap(bitmap);
            listener.OnLoadingComplete(uri, imageView, bitmap);
        }
    }
}

namespace UniversalImageLoader.Core.Assist
{
    public class FailReason : Java.Lang.Object
    {
        public FailReason(string type) { Type = type; }

        public string Type { get; }
    }
}

namespace UniversalImageLoader.Core.Listener
{
    public interface IImageLoadingListener
    {
        void OnLoadingStarted(string imageUri, View view);
        void OnLoadingFailed(string imageUri, View view, FailReason failReason);
        void OnLoadingComplete(string imageUri, View view, Bitmap loadedImage);
        void OnLoadingCancelled(string imageUri, View view);
    }

    public interface IImageLoadingProgressListener
    {
        void OnProgressUpdate(string imageUri, View view, int current, int total);
    }
}
