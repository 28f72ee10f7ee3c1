using Android.Content;
using Android.Util;
using Android.Widget;

namespace Drevo
{
	/// <summary>
	/// An image view as high as it is wide.
	/// </summary>
	public class SquareImageView : ImageView
	{
		public SquareImageView(Context context) : base(context)
		{
		}

		public SquareImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
			SetMeasuredDimension(MeasuredWidth, MeasuredWidth);
		}
	}

	/// <summary>
	/// An image view as wide as it is high, for rows and pages whose height is set.
	/// </summary>
	public class SquareImageView2 : ImageView
	{
		public SquareImageView2(Context context) : base(context)
		{
		}

		public SquareImageView2(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
			SetMeasuredDimension(MeasuredHeight, MeasuredHeight);
		}
	}
}
