using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Drevo.Managers;

namespace Drevo
{
	/// <summary>
	/// The relatives' photos on the home and siblings screens: a tap opens the relative's profile,
	/// and each photo shows the person's cropped picture or an anonymous image.
	/// </summary>
	public class RelativesPicsOperate
	{
		/// <summary>
		/// HomeScreen or Geshwister: both have EnableTouches and the loading overlay.
		/// </summary>
		dynamic ac;

		public RelativesPicsOperate(Activity ac)
		{
			this.ac = ac;
		}

		public void SetImgEnabled(ScrollView scroll, ViewPager pager)
		{
			scroll.Enabled = true;
			pager.Enabled = true;
		}

		public void SetImagesEvents(List<ImageView> list)
		{
			list.ForEach(SetImageEvents);
		}

		public void SetImageEvents(ImageView iv)
		{
			iv.Click += delegate
			{
				// Touches stay off until the screen resumes, so a second tap opens nothing more.
				ac.EnableTouches = false;
				int gender = Gender(iv);
				if (iv.Id == Resource.Id.germa_wife)
				{
					new LoadProfileAsync("111", gender, ac).Execute();
				}
				else if (iv.Id == View.NoId)
				{
					new LoadProfileAsync(iv.Tag.ToString(), gender, ac).Execute();
				}
				else
				{
					new LoadProfileAsync(iv.Id, gender, ac).Execute();
				}
			};
		}

		/// <summary>
		/// 2 for a woman, 1 for the user, 0 for the others, as the views' tags tell.
		/// </summary>
		static int Gender(ImageView iv)
		{
			string tag = iv.Tag.ToString();
			return tag == "female" ? 2 : tag == "germa" ? 1 : 0;
		}

		/// <summary>
		/// The relative's code: 111 for the spouse, else the number of the view's "iv_" id.
		/// </summary>
		int Code(ImageView iv)
		{
			if (iv.Id == Resource.Id.germa_wife)
			{
				return 111;
			}
			string name = ((Activity)ac).Resources.GetResourceName(iv.Id);
			return int.Parse(name.Split('/').Last().Replace("iv_", ""));
		}

		public void UpdateAvasById(List<ImageView> list)
		{
			foreach (var iv in list)
			{
				Person person = PersonManager.GetPerson(Code(iv));
				Photo photo = person != null ? PhotoManager.GetPhoto(person.PicId) : null;
				if (photo != null)
				{
					PhotoManager.LoadFileAsyncImage(ac, photo.PathCrop, iv, 1);
				}
				else
				{
					SetAnonymImage(iv);
				}
			}
		}

		/// <summary>
		/// The anonymous image for the view's tag, rounded but not cached, since the same view
		/// later shows a photo.
		/// </summary>
		public void SetAnonymImage(ImageView iv)
		{
			string tag = iv.Tag.ToString();
			int image = tag == "female" ? Resource.Drawable.femaleAnon
				: tag == "male" ? Resource.Drawable.maleAnon
				: tag == "germa" ? Resource.Drawable.germa_square
				: Resource.Drawable.child_square;
			new BitmapWorkerTask(iv, ac, 1, true).Execute(((Activity)ac).Resources, image);
		}
	}
}
