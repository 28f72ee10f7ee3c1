// Stand-in for Mono.Android's Android.Widget: layouts, text and image views, buttons, lists,
// grids and spinners that build every row from their adapter, number pickers, toasts and popup
// menus. Each view tells the device's screen what it shows.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Device;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        public LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Orientation Orientation { get; set; }

        internal override ViewGroup.LayoutParams NewLayoutParams(int width, int height) { return new LayoutParams(width, height); }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }

            public float Weight { get; set; }
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        internal override ViewGroup.LayoutParams NewLayoutParams(int width, int height) { return new LayoutParams(width, height); }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }

            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }

            public GravityFlags Gravity { get; set; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }

        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool SmoothScrollingEnabled { get; set; }

        public void ScrollTo(int x, int y) { }

        public void SmoothScrollTo(int x, int y) { }
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }

        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public string Text { get; set; } = "";

        public string Hint { get; set; }

        public float TextSize { get; set; }

        public void SetText(string text, BufferType type) { Text = text; }

        public void SetTextSize(ComplexUnitType unit, float size) { TextSize = size; }

        public void SetTextColor(Color color) { }

        public void SetTypeface(Typeface tf, TypefaceStyle style) { }

        public void SetMaxLines(int maxlines) { }

        public void SetCursorVisible(bool visible) { }

        public int Length() { return Text == null ? 0 : Text.Length; }

        internal override string Describe()
        {
            return !string.IsNullOrEmpty(Text) ? "\"" + Text + "\"" : Hint != null ? "hint \"" + Hint + "\"" : "";
        }

        public sealed class BufferType : Java.Lang.Object
        {
            BufferType() { }

            public static BufferType Normal { get; } = new BufferType();
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public void SetSelection(int index) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class CompoundButton : Button
    {
        bool isChecked;

        public CompoundButton(Context context) : base(context) { }

        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        internal virtual void Toggle() { Checked = !Checked; }

        public override bool PerformClick()
        {
            Toggle();
            base.PerformClick();
            return true;
        }

        internal override string Describe() { return base.Describe() + (Checked ? " [x]" : " [ ]"); }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }

            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }

        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public string TextOn { get; set; }

        public string TextOff { get; set; }

        internal override string Describe() { return base.Describe() + " " + (Checked ? TextOn : TextOff); }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }

        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        internal override void Toggle()
        {
            if (Parent is RadioGroup group) group.Check(Id);
            else Checked = true;
        }
    }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context) { }

        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int CheckedRadioButtonId { get; private set; } = NoId;

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public void Check(int id)
        {
            foreach (var rb in Children.OfType<RadioButton>()) rb.Checked = rb.Id == id;
            if (id == CheckedRadioButtonId) return;
            CheckedRadioButtonId = id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; }

            public int CheckedId { get; }
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public Drawable Drawable { get; private set; }

        public bool CropToPadding { get; set; }

        public void SetImageResource(int resId) { Drawable = Phone.Current.GetDrawable(resId); }

        public void SetImageBitmap(Bitmap bm) { Drawable = bm == null ? null : new BitmapDrawable(bm); }

        public void SetImageDrawable(Drawable drawable) { Drawable = drawable; }

        public void SetScaleType(ScaleType scaleType) { }

        public void SetAdjustViewBounds(bool adjustViewBounds) { }

        internal override string Describe() { return Drawable == null ? "" : "img=" + Drawable.Describe(); }

        public sealed class ScaleType : Java.Lang.Object
        {
            ScaleType() { }

            public static ScaleType FitCenter { get; } = new ScaleType();
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }

        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }

        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int Progress { get; set; }
    }

    public class NumberPicker : LinearLayout
    {
        int value;
        int min;
        int max;
        IFormatter formatter;

        public NumberPicker(Context context) : base(context) { }

        public NumberPicker(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int MinValue { get { return min; } set { min = value; Value = this.value; } }

        public int MaxValue { get { return max; } set { max = value; Value = this.value; } }

        public int Value { get { return value; } set { this.value = Math.Min(Math.Max(value, min), max); } }

        public void SetFormatter(IFormatter formatter) { this.formatter = formatter; }

        internal override string Describe() { return "value " + (formatter != null ? formatter.Format(value) : value.ToString()) + " (" + min + ".." + max + ")"; }

        public interface IFormatter
        {
            string Format(int value);
        }
    }

    public interface IAdapter
    {
        int Count { get; }
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter { }

    public interface ISpinnerAdapter : IAdapter { }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        internal event Action Changed;

        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public void NotifyDataSetChanged() { Changed?.Invoke(); }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position) { return this[position] as Java.Lang.Object; }
    }

    public class ArrayAdapter : BaseAdapter
    {
        readonly Context context;
        readonly string[] items;

        ArrayAdapter(Context context, string[] items)
        {
            this.context = context;
            this.items = items;
        }

        public static ArrayAdapter CreateFromResource(Context context, int textArrayResId, int textViewResId)
        {
            return new ArrayAdapter(context, context.Resources.GetStringArray(textArrayResId));
        }

        public void SetDropDownViewResource(int resource) { }

        public override int Count { get { return items.Length; } }

        public override Java.Lang.Object GetItem(int position) { return items[position]; }

        public override long GetItemId(int position) { return position; }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = (TextView)(convertView ?? LayoutInflater.From(context).Inflate(Android.Resource.Layout.SimpleSpinnerItem, null));
            view.Text = items[position];
            return view;
        }
    }

    /// <summary>
    /// A list, grid or spinner: it builds a row for every item of its adapter, and again each
    /// time the adapter reports a change.
    /// </summary>
    public abstract class AdapterView : ViewGroup
    {
        IAdapter adapter;

        protected AdapterView(Context context) : base(context) { }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        internal IAdapter RowAdapter
        {
            get { return adapter; }
            set
            {
                if (adapter is BaseAdapter old) old.Changed -= Rebuild;
                adapter = value;
                if (adapter is BaseAdapter changing) changing.Changed += Rebuild;
                Rebuild();
            }
        }

        internal readonly List<View> Rows = new List<View>();

        internal virtual bool RowsAreChildren { get { return true; } }

        internal void Rebuild()
        {
            RemoveAllViews();
            Rows.Clear();
            for (int i = 0; adapter != null && i < adapter.Count; i++)
            {
                Rows.Add(adapter.GetView(i, null, this));
                if (RowsAreChildren) AddView(Rows[i]);
            }
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        internal void ClickRow(int position, bool longClick)
        {
            var row = Rows[position];
            if (longClick) ItemLongClick?.Invoke(this, new ItemLongClickEventArgs(position, row));
            else if (row.Clickable) ItemClick?.Invoke(this, new ItemClickEventArgs(position, row));
        }

        internal void RaiseSelected(int position) { ItemSelected?.Invoke(this, new ItemSelectedEventArgs(position, Rows[position])); }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(int position, View view) { Position = position; View = view; }

            public int Position { get; }

            public View View { get; }
        }

        public class ItemLongClickEventArgs : EventArgs
        {
            public ItemLongClickEventArgs(int position, View view) { Position = position; View = view; }

            public int Position { get; }

            public View View { get; }

            public bool Handled { get; set; } = true;
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(int position, View view) { Position = position; View = view; }

            public int Position { get; }

            public View View { get; }
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context) { }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public IListAdapter Adapter { get { return (IListAdapter)RowAdapter; } set { RowAdapter = value; } }

        public bool FastScrollEnabled { get; set; }

        public int DividerHeight { get; set; }
    }

    public class GridView : AdapterView
    {
        public GridView(Context context) : base(context) { }

        public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public IListAdapter Adapter { get { return (IListAdapter)RowAdapter; } set { RowAdapter = value; } }
    }

    public class Spinner : AdapterView
    {
        public Spinner(Context context) : base(context) { }

        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public ISpinnerAdapter Adapter { get { return (ISpinnerAdapter)RowAdapter; } set { RowAdapter = value; SelectedItemPosition = 0; } }

        public int SelectedItemPosition { get; private set; }

        /// <summary>
        /// A change of the selected row is reported to ItemSelected.
        /// </summary>
        public void SetSelection(int position)
        {
            if (position < 0 || position >= Rows.Count || position == SelectedItemPosition) return;
            SelectedItemPosition = position;
            RaiseSelected(position);
        }

        internal override bool RowsAreChildren { get { return false; } }

        internal override string Describe()
        {
            return Rows.Count == 0 ? "" : "row " + SelectedItemPosition + " of " + Rows.Count + ": " + Rows[SelectedItemPosition].Describe();
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text) { this.text = text; }

        public static Toast MakeText(Context context, string text, ToastLength duration) { return new Toast(text); }

        public static Toast MakeText(Context context, int resId, ToastLength duration) { return new Toast(context.GetString(resId)); }

        public void Show() { Phone.Current.Toasts.Add(text); }
    }

    public class PopupMenu : Java.Lang.Object
    {
        readonly Context context;

        public PopupMenu(Context context, View anchor) { this.context = context; }

        internal Menu Menu { get; } = new Menu();

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public void Inflate(int menuRes) { new MenuInflater(context).Inflate(menuRes, Menu); }

        public void Show() { Phone.Current.Popup = this; }

        internal void Click(IMenuItem item) { MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(item)); }

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(IMenuItem item) { Item = item; }

            public IMenuItem Item { get; }
        }
    }
}
