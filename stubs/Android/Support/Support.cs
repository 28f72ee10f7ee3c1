// Stand-in for the Android Support v4 library (Android.Support.V4.App, .View, .Content): the
// fragment activity and fragments, dialog fragments, view pagers and their adapters.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Device;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.App
{
    public class FragmentActivity : Android.App.Activity
    {
        public FragmentManager SupportFragmentManager { get { return new FragmentManager(this); } }
    }

    public class Fragment : FragmentCore
    {
        public FragmentActivity Activity { get { return (FragmentActivity)HostActivity; } }

        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }

        internal override void DeliverResult(int requestCode, int resultCode, Intent data) { OnActivityResult(requestCode, resultCode, data); }
    }

    public class DialogFragment : Fragment
    {
        public Android.App.Dialog Dialog { get { return ShownDialog; } }

        public bool Cancelable { get { return IsCancelable; } set { IsCancelable = value; } }

        public virtual Android.App.Dialog OnCreateDialog(Bundle savedInstanceState) { return new Android.App.Dialog(Activity); }

        public virtual void OnCancel(IDialogInterface dialog) { }

        public void Show(FragmentTransaction transaction, string tag) { ShowDialog(transaction.Activity, tag); }

        public void Dismiss() { ShownDialog.Dismiss(); }

        internal override Android.App.Dialog CreateDialog() { return OnCreateDialog(null); }

        internal override void Cancel() { OnCancel(ShownDialog); }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly FragmentActivity Activity;

        internal FragmentManager(FragmentActivity activity) { Activity = activity; }

        public FragmentTransaction BeginTransaction() { return new FragmentTransaction(Activity); }

        public Fragment FindFragmentByTag(string tag) { return Activity.Fragments.FirstOrDefault(f => f.Tag == tag) as Fragment; }

        public IList<Fragment> Fragments { get { return Activity.Fragments.OfType<Fragment>().ToList(); } }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        internal readonly FragmentActivity Activity;

        internal FragmentTransaction(FragmentActivity activity) { Activity = activity; }
    }

    /// <summary>
    /// Pages that are fragments, kept in the fragment manager under the pager's switcher tag.
    /// </summary>
    public abstract class FragmentPagerAdapter : Android.Support.V4.View.PagerAdapter
    {
        readonly FragmentManager fm;

        protected FragmentPagerAdapter(FragmentManager fm) { this.fm = fm; }

        public abstract Fragment GetItem(int position);

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            string tag = "android:switcher:" + container.Id + ":" + position;
            var fragment = fm.FindFragmentByTag(tag);
            if (fragment == null)
            {
                fragment = GetItem(position);
                fragment.Attach(fm.Activity, tag);
                fragment.CreateView(container);
                if (fm.Activity.Resumed) fragment.OnResume();
            }
            if (fragment.View != null && fragment.View.Parent == null) container.AddView(fragment.View);
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            container.RemoveView(((Fragment)@object).View);
        }

        public override bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object)
        {
            return ((Fragment)@object).View == view;
        }
    }
}

namespace Android.Support.V4.View
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;

        public abstract int Count { get; }

        public abstract bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object);

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) { throw new NotSupportedException(); }

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) { }

        public virtual int GetItemPosition(Java.Lang.Object @object) { return PositionUnchanged; }

        public virtual float GetPageWidth(int position) { return 1f; }
    }

    /// <summary>
    /// Builds every page of its adapter at once; the current one is what a swipe changed.
    /// </summary>
    public class ViewPager : ViewGroup
    {
        PagerAdapter adapter;
        readonly List<Java.Lang.Object> pages = new List<Java.Lang.Object>();

        public ViewPager(Context context) : base(context) { }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int PageMargin { get; set; }

        public int CurrentItem { get; private set; }

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        public PagerAdapter Adapter
        {
            get { return adapter; }
            set
            {
                for (int i = 0; i < pages.Count; i++) adapter.DestroyItem(this, i, pages[i]);
                pages.Clear();
                adapter = value;
                CurrentItem = 0;
                for (int i = 0; adapter != null && i < adapter.Count; i++) pages.Add(adapter.InstantiateItem(this, i));
            }
        }

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            item = Math.Max(0, Math.Min(item, pages.Count - 1));
            if (item == CurrentItem) return;
            CurrentItem = item;
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
        }

        internal Android.Views.View PageView(int position)
        {
            return Children.FirstOrDefault(v => adapter.IsViewFromObject(v, pages[position]));
        }

        internal override IEnumerable<Android.Views.View> Shown
        {
            get { return Enumerable.Range(0, pages.Count).Select(i => PageView((i + CurrentItem) % pages.Count)).Where(v => v != null); }
        }

        internal override string Describe() { return pages.Count == 0 ? "" : "page " + (CurrentItem + 1) + " of " + pages.Count; }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) { Position = position; }

            public int Position { get; }
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Drawable GetDrawable(Context context, int id) { return Phone.Current.GetDrawable(id); }
    }
}
