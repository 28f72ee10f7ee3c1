using System;
using Android.Graphics;
using Android.Views;
using UniversalImageLoader.Core.Assist;
using UniversalImageLoader.Core.Listener;

namespace Drevo
{
	/// <summary>
	/// Hands the image loader's complete, started and failed calls to the given actions.
	/// </summary>
	public class ImageLoadingListener : Java.Lang.Object, IImageLoadingListener
	{
		readonly Action<string, View, Bitmap> complete;
		readonly Action<string, View> started;
		readonly Action<string, View, FailReason> failed;

		public ImageLoadingListener(Action<string, View, Bitmap> complete, Action<string, View> started, Action<string, View, FailReason> failed)
		{
			this.complete = complete;
			this.started = started;
			this.failed = failed;
		}

		public void OnLoadingComplete(string imageUri, View view, Bitmap loadedImage)
		{
			complete(imageUri, view, loadedImage);
		}

		public void OnLoadingStarted(string imageUri, View view)
		{
			started(imageUri, view);
		}

		public void OnLoadingFailed(string imageUri, View view, FailReason failReason)
		{
			failed(imageUri, view, failReason);
		}

		public void OnLoadingCancelled(string imageUri, View view)
		{
		}
	}

	/// <summary>
	/// Hands the image loader's progress to the given action.
	/// </summary>
	public class ImageLoadingProgressListener : Java.Lang.Object, IImageLoadingProgressListener
	{
		readonly Action<string, View, int, int> progress;

		public ImageLoadingProgressListener(Action<string, View, int, int> progress)
		{
			this.progress = progress;
		}

		public void OnProgressUpdate(string imageUri, View view, int current, int total)
		{
			progress(imageUri, view, current, total);
		}
	}
}
