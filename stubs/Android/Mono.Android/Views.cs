// Stand-in for Mono.Android's Android.Views and Android.Views.InputMethods: a real view tree (id,
// tag, visibility, layout params, parent, children), a plain measure pass, layout inflation,
// menus, touch events and the window. There is no drawing.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Device;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public enum WindowFeatures
    {
        NoTitle = 1,
        ActionBar = 8
    }

    public enum SoftInput
    {
        AdjustResize = 16
    }

    [Flags]
    public enum GravityFlags
    {
        Left = 3,
        Right = 5,
        Top = 48,
        Bottom = 80
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        PointerDown = 5,
        PointerUp = 6,
        Mask = 255
    }

    public class View : Java.Lang.Object
    {
        public const int NoId = -1;
        ViewTreeObserver observer;
        IOnTouchListener touchListener;

        public View(Context context) { Context = context; }

        public View(Context context, IAttributeSet attrs) : this(context) { }

        public View(Context context, IAttributeSet attrs, int defStyle) : this(context) { }

        public View(IntPtr javaReference, JniHandleOwnership transfer) { }

        public Context Context { get; }

        public int Id { get; set; } = NoId;

        public Java.Lang.Object Tag { get; set; }

        public ViewStates Visibility { get; set; }

        public bool Enabled { get; set; } = true;

        public bool Clickable { get; set; } = true;

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public ViewGroup Parent { get; internal set; }

        public Drawable Background { get; set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public int MeasuredWidth { get; private set; }

        public int MeasuredHeight { get; private set; }

        public int PaddingLeft { get; private set; }

        public int PaddingTop { get; private set; }

        public int PaddingRight { get; private set; }

        public int PaddingBottom { get; private set; }

        public ViewTreeObserver ViewTreeObserver { get { return observer ?? (observer = new ViewTreeObserver()); } }

        public event EventHandler Click;

        public event EventHandler<LongClickEventArgs> LongClick;

        public virtual bool PerformClick()
        {
            if (Click == null) return false;
            Click(this, EventArgs.Empty);
            return true;
        }

        public bool PerformLongClick()
        {
            if (LongClick == null) return false;
            LongClick(this, new LongClickEventArgs());
            return true;
        }

        public void SetOnTouchListener(IOnTouchListener l) { touchListener = l; }

        public void SetBackgroundColor(Color color) { Background = new ColorDrawable(color); }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public virtual View FindViewById(int id) { return Id == id ? this : null; }

        public T FindViewById<T>(int id) where T : View { return (T)FindViewById(id); }

        public bool RequestFocus() { return true; }

        public void ClearFocus() { }

        public void Invalidate() { }

        public void RequestLayout() { }

        public void SetFadingEdgeLength(int length) { }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec) { OnMeasure(widthMeasureSpec, heightMeasureSpec); }

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
        }

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            MeasuredWidth = measuredWidth;
            MeasuredHeight = measuredHeight;
        }

        protected virtual void OnDraw(Canvas canvas) { }

        /// <summary>
        /// Takes the measured size, as layout does, and raises the global layout listeners.
        /// </summary>
        internal virtual void Layout()
        {
            Width = MeasuredWidth;
            Height = MeasuredHeight;
            observer?.Raise();
        }

        /// <summary>
        /// What the device's screen shows of this view after its id and class.
        /// </summary>
        internal virtual string Describe() { return ""; }

        internal virtual IEnumerable<View> Shown { get { return Enumerable.Empty<View>(); } }

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public class LongClickEventArgs : EventArgs
        {
            public bool Handled { get; set; } = true;
        }

        public static class MeasureSpec
        {
            public const int Exactly = 1 << 30;
            public const int AtMost = 2 << 30;

            public static int MakeMeasureSpec(int size, int mode) { return size | mode; }

            public static int GetSize(int measureSpec) { return measureSpec & 0x3fffffff; }
        }
    }

    public interface IViewParent { }

    public class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public ViewGroup(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        public ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int ChildCount { get { return children.Count; } }

        public View GetChildAt(int index) { return index >= 0 && index < children.Count ? children[index] : null; }

        public void AddView(View child) { AddView(child, -1); }

        public void AddView(View child, int index)
        {
            if (child.Parent != null) throw new Java.Lang.IllegalArgumentException("The specified child already has a parent.");
            if (child.LayoutParameters == null) child.LayoutParameters = NewLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            children.Insert(index < 0 ? children.Count : index, child);
            child.Parent = this;
        }

        public void AddView(View child, int index, LayoutParams @params)
        {
            child.LayoutParameters = @params;
            AddView(child, index);
        }

        public void RemoveView(View view)
        {
            if (children.Remove(view)) view.Parent = null;
        }

        public void RemoveViews(int start, int count)
        {
            foreach (var v in children.Skip(start).Take(count).ToList()) RemoveView(v);
        }

        public void RemoveAllViews() { RemoveViews(0, children.Count); }

        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept) { }

        internal IEnumerable<View> Children { get { return children; } }

        internal override IEnumerable<View> Shown { get { return children; } }

        /// <summary>
        /// The children, those shown first (a pager's current page).
        /// </summary>
        internal IEnumerable<View> Ordered { get { return Shown.Concat(children).Distinct().ToList(); } }

        /// <summary>
        /// The layout params this kind of group gives its children.
        /// </summary>
        internal virtual LayoutParams NewLayoutParams(int width, int height) { return new MarginLayoutParams(width, height); }

        public override View FindViewById(int id)
        {
            return base.FindViewById(id) ?? Ordered.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            foreach (var child in children.Where(c => c.Visibility != ViewStates.Gone))
            {
                var lp = child.LayoutParameters;
                child.Measure(ChildSpec(widthMeasureSpec, lp.Width), ChildSpec(heightMeasureSpec, lp.Height));
            }
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        static int ChildSpec(int parentSpec, int dimension)
        {
            return dimension >= 0 ? MeasureSpec.MakeMeasureSpec(dimension, MeasureSpec.Exactly)
                : MeasureSpec.MakeMeasureSpec(MeasureSpec.GetSize(parentSpec), dimension == LayoutParams.MatchParent ? MeasureSpec.Exactly : MeasureSpec.AtMost);
        }

        internal override void Layout()
        {
            base.Layout();
            foreach (var child in children.ToList()) child.Layout();
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }

            public int LeftMargin { get; set; }

            public int TopMargin { get; set; }

            public int RightMargin { get; set; }

            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }

    public class ViewTreeObserver : Java.Lang.Object
    {
        public event EventHandler GlobalLayout;

        internal void Raise() { GlobalLayout?.Invoke(this, EventArgs.Empty); }
    }

    public class MotionEvent : Java.Lang.Object
    {
        readonly Action deliver;

        internal MotionEvent(Action deliver) { this.deliver = deliver; }

        public MotionEventActions Action { get { return MotionEventActions.Up; } }

        public float RawY { get { return 0; } }

        internal void Deliver() { deliver(); }
    }

    public class Window : Java.Lang.Object
    {
        internal Window(object owner) { }

        public void SetSoftInputMode(SoftInput mode) { }

        public bool RequestFeature(WindowFeatures featureId) { return true; }

        public void SetLayout(int width, int height) { }

        public void SetBackgroundDrawable(Drawable drawable) { }
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    internal class WindowManagerImpl : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get { return new Display(); } }
    }

    public class Display : Java.Lang.Object
    {
        public void GetSize(Point outSize)
        {
            var dm = Phone.Current.Resources.DisplayMetrics;
            outSize.X = dm.WidthPixels;
            outSize.Y = dm.HeightPixels;
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;

        LayoutInflater(Context context) { this.context = context; }

        public static LayoutInflater From(Context context) { return new LayoutInflater(context); }

        public View Inflate(int resource, ViewGroup root) { return Inflate(resource, root, root != null); }

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Inflater.Inflate(context, resource, root);
            if (root == null || !attachToRoot) return view;
            root.AddView(view);
            return root;
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        bool IsChecked { get; }
        IMenuItem SetChecked(bool @checked);
        IMenuItem SetCheckable(bool checkable);
        IMenuItem SetVisible(bool visible);
    }

    public interface IMenu
    {
        IMenuItem FindItem(int id);
    }

    internal class MenuItem : Java.Lang.Object, IMenuItem
    {
        public int ItemId { get; set; }
        public string Title { get; set; }
        public bool IsChecked { get; set; }
        public bool IsCheckable { get; set; }
        public bool IsVisible { get; set; } = true;

        public IMenuItem SetChecked(bool @checked) { IsChecked = @checked; return this; }

        public IMenuItem SetCheckable(bool checkable) { IsCheckable = checkable; return this; }

        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
    }

    internal class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();

        public IMenuItem FindItem(int id) { return Items.FirstOrDefault(i => i.ItemId == id); }
    }

    public class MenuInflater : Java.Lang.Object
    {
        internal MenuInflater(Context context) { }

        public void Inflate(int menuRes, IMenu menu) { Inflater.InflateMenu(menuRes, (Menu)menu); }
    }
}

namespace Android.Views.InputMethods
{
    public enum ShowFlags
    {
        Implicit = 1,
        Forced = 2
    }

    public enum HideSoftInputFlags
    {
        ImplicitOnly = 1,
        NotAlways = 2
    }

    /// <summary>
    /// The device has no soft keyboard: text is typed by its command.
    /// </summary>
    public class InputMethodManager : Java.Lang.Object
    {
        public bool ShowSoftInput(View view, ShowFlags flags) { return true; }

        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) { }
    }
}
