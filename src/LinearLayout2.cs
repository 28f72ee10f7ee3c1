/*
 * Extends LinearLayout so each measure pass lets the base class size the layout and its children
 * first, then replaces only the height using the width that pass produced.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Graphics;
using Android.Widget;
namespace Drevo
{
    public class LinearLayout2 : LinearLayout
    {
        public LinearLayout2(Context context) :
                base(context)
        { }

        public LinearLayout2(Context context, IAttributeSet attrs) :
                base(context, attrs)
        { }
        public LinearLayout2(Context context, IAttributeSet attrs, int defStyle):
            base(context, attrs, defStyle)
        { }
        public LinearLayout2(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }
        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

        }
        protected override void OnMeasure(int WidthMeasureSpec, int HeightMeasureSpec)
        {
            // This must run first, because MeasuredWidth holds this pass's width only after this
            // call; the children are measured here against the original specs.
            base.OnMeasure(WidthMeasureSpec, HeightMeasureSpec);

            int width = MeasuredWidth;
            // Integer division truncates, so a width of 401 gives 401 / 2 + 1 = 201, and the
            // limits of HeightMeasureSpec are not applied to this height.
            SetMeasuredDimension(
                    width, width / 2 + 1);
        }
    }
}
