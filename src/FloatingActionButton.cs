using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace Drevo
{
	/// <summary>
	/// A round button floating over the activity's content at a corner.
	/// </summary>
	public class FloatingActionButton : ImageButton
	{
		public FloatingActionButton(Context context) : base(context)
		{
		}

		public void ShowFloatingActionButton()
		{
			Visibility = ViewStates.Visible;
		}

		public void HideFloatingActionButton()
		{
			Visibility = ViewStates.Gone;
		}

		public class Builder
		{
			readonly Activity activity;
			Drawable drawable;
			Color color = Color.White;
			GravityFlags gravity = GravityFlags.Bottom | GravityFlags.Right;
			int left, top, right, bottom;

			public Builder(Activity activity)
			{
				this.activity = activity;
			}

			public Builder WithDrawable(Drawable drawable)
			{
				this.drawable = drawable;
				return this;
			}

			public Builder WithButtonColor(Color color)
			{
				this.color = color;
				return this;
			}

			public Builder WithGravity(GravityFlags gravity)
			{
				this.gravity = gravity;
				return this;
			}

			public Builder WithMargins(int left, int top, int right, int bottom)
			{
				this.left = left;
				this.top = top;
				this.right = right;
				this.bottom = bottom;
				return this;
			}

			/// <summary>
			/// Adds the button, 56 dp wide, to the activity's content; margins are in dp.
			/// </summary>
			public FloatingActionButton Create()
			{
				float density = activity.Resources.DisplayMetrics.Density;
				var button = new FloatingActionButton(activity);
				button.SetImageDrawable(drawable);
				button.Background = new ColorDrawable(color);
				var size = (int)(56 * density);
				var lp = new FrameLayout.LayoutParams(size, size, gravity);
				lp.SetMargins((int)(left * density), (int)(top * density), (int)(right * density), (int)(bottom * density));
				button.LayoutParameters = lp;
				activity.FindViewById<ViewGroup>(Android.Resource.Id.Content).AddView(button);
				return button;
			}
		}
	}
}
