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
            var fragment = fm.FindFragmentByTag(tag) ?? GetItem(position);
            fragment.Attach(fm.Activity, tag);
            fragment.CreateView(container);
            if (fragment.View != null) container.AddView(fragment.View);
            if (fm.Activity.Resumed) fragment.OnResume();
            return fragment;
        }

        /// <summary>
        /// Detaches the page: its view goes, the fragment stays in the fragment manager.
        /// </summary>
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            ((Fragment)@object).DestroyView(container);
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
    /// Holds the pages around the current one, as a pager does: those that fill the screen from
    /// it, and one more on each side; the others are destroyed, and built again when near.
    /// </summary>
    public class ViewPager : ViewGroup
    {
        PagerAdapter adapter;
        Java.Lang.Object[] pages = new Java.Lang.Object[0];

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
                for (int i = 0; i < pages.Length; i++)
                    if (pages[i] != null) adapter.DestroyItem(this, i, pages[i]);
                adapter = value;
                pages = new Java.Lang.Object[adapter == null ? 0 : adapter.Count];
                CurrentItem = 0;
                Populate();
            }
        }

        void Populate()
        {
            if (pages.Length == 0) return;
            float width = adapter.GetPageWidth(CurrentItem), needed = 2f - width;
            int last = CurrentItem;
            while (last + 1 < pages.Length && (last + 1 <= CurrentItem + 1 || width < needed)) width += adapter.GetPageWidth(++last);
            for (int i = 0; i < pages.Length; i++)
            {
                bool near = i >= CurrentItem - 1 && i <= last;
                if (near && pages[i] == null) pages[i] = adapter.InstantiateItem(this, i);
                if (!near && pages[i] != null)
                {
                    adapter.DestroyItem(this, i, pages[i]);
                    pages[i] = null;
                }
            }
        }

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            item = Math.Max(0, Math.Min(item, pages.Length - 1));
            if (item == CurrentItem) return;
            CurrentItem = item;
            Populate();
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
        }

        internal Android.Views.View PageView(int position)
        {
            return pages[position] == null ? null : Children.FirstOrDefault(v => adapter.IsViewFromObject(v, pages[position]));
        }

        internal override IEnumerable<Android.Views.View> Shown
        {
            get { return Enumerable.Range(0, pages.Length).Select(i => PageView((i + CurrentItem) % pages.Length)).Where(v => v != null); }
        }

        internal override string Describe() { return pages.Length == 0 ? "" : "page " + (CurrentItem + 1) + " of " + pages.Length; }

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
