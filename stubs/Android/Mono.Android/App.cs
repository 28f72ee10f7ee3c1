// Stand-in for Mono.Android's Android.App: the application, activities with their action bar,
// options menu and fragments, dialogs, loaders and the manifest attributes. The device stand-in
// (Android.Device.Phone) runs their lifecycle.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Device;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentProviderAttribute : Attribute
    {
        public ContentProviderAttribute(string[] authorities) { Authorities = authorities; }

        public string[] Authorities { get; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name) { Name = name; }

        public string Name { get; }
        public string Resource { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }

        public string[] Actions { get; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    [Flags]
    public enum ActionBarDisplayOptions
    {
        UseLogo = 1,
        ShowHome = 2,
        HomeAsUp = 4,
        ShowTitle = 8,
        ShowCustom = 16
    }

    public enum ActionBarNavigationMode
    {
        Standard = 0,
        List = 1,
        Tabs = 2
    }

    public class Application : ContextWrapper
    {
        public Application(IntPtr javaReference, JniHandleOwnership transfer) { }

        public static Context Context { get; internal set; }

        public virtual void OnCreate() { }
    }

    public class Activity : ContextWrapper
    {
        internal readonly FrameLayout Content;
        internal readonly List<FragmentCore> Fragments = new List<FragmentCore>();
        internal readonly List<Dialog> Dialogs = new List<Dialog>();
        internal object ResultTo;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal bool Finishing;
        internal bool Resumed;
        internal Menu OptionsMenu;
        readonly Window window;

        public Activity()
        {
            window = new Window(this);
            ActionBar = new ActionBar(this);
            Content = new FrameLayout(this) { Id = Android.Resource.Id.Content };
        }

        public Intent Intent { get; set; }

        public ActionBar ActionBar { get; }

        public Window Window { get { return window; } }

        public IWindowManager WindowManager { get { return new WindowManagerImpl(); } }

        public LayoutInflater LayoutInflater { get { return LayoutInflater.From(this); } }

        public MenuInflater MenuInflater { get { return new MenuInflater(this); } }

        public FragmentManager FragmentManager { get { return new FragmentManager(this); } }

        public LoaderManager LoaderManager { get { return new LoaderManager(); } }

        public Activity Parent { get { return null; } }

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnPostCreate(Bundle savedInstanceState) { }

        protected virtual void OnResume() { }

        protected virtual void OnPause() { }

        protected virtual void OnStop() { }

        protected virtual void OnNewIntent(Intent intent) { }

        protected virtual void OnSaveInstanceState(Bundle outState) { }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        public virtual void OnBackPressed() { Finish(); }

        public virtual bool OnCreateOptionsMenu(IMenu menu) { return true; }

        public virtual bool OnOptionsItemSelected(IMenuItem item) { return false; }

        /// <summary>
        /// Hands a touch to the view it falls on.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent ev)
        {
            ev.Deliver();
            return true;
        }

        public virtual bool OnSearchRequested()
        {
            Phone.Current.SearchOpen = true;
            return true;
        }

        public bool RequestWindowFeature(WindowFeatures featureId) { return true; }

        public void SetContentView(int layoutResID)
        {
            Content.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Content, true);
        }

        public View FindViewById(int id) { return ActionBar.Bar.FindViewById(id) ?? Content.FindViewById(id); }

        public T FindViewById<T>(int id) where T : View { return (T)FindViewById(id); }

        public void Finish() { Phone.Current.Finish(this); }

        public void Recreate() { Phone.Current.Recreate(this); }

        public void InvalidateOptionsMenu() { OptionsMenu = null; }

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public override void StartActivity(Intent intent) { Phone.Current.StartActivity(intent, this, -1); }

        public void StartActivityForResult(Intent intent, int requestCode) { Phone.Current.StartActivity(intent, this, requestCode); }

        internal void PerformCreate()
        {
            OnCreate(null);
            OnPostCreate(null);
        }

        internal void PerformResume()
        {
            Resumed = true;
            OnResume();
            foreach (var f in Fragments.ToList()) f.OnResume();
        }

        internal void PerformPause()
        {
            if (!Resumed) return;
            Resumed = false;
            OnPause();
            OnStop();
        }

        internal void PerformNewIntent(Intent intent) { OnNewIntent(intent); }

        internal void DeliverResult(int requestCode, Result resultCode, Intent data) { OnActivityResult(requestCode, resultCode, data); }

        internal Menu Menu { get { return OptionsMenu ?? BuildMenu(); } }

        internal Menu BuildMenu()
        {
            OptionsMenu = new Menu();
            if (!OnCreateOptionsMenu(OptionsMenu)) OptionsMenu.Items.Clear();
            return OptionsMenu;
        }

        internal void SelectMenuItem(IMenuItem item)
        {
            if (OnOptionsItemSelected(item)) return;
            foreach (var f in Fragments.ToList())
                if (f.OnOptionsItemSelected(item)) return;
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        readonly Activity activity;
        readonly FrameLayout custom;
        internal readonly LinearLayout Bar;
        internal readonly List<Tab> Tabs = new List<Tab>();
        internal string Title;
        internal bool Hidden;
        internal bool ShowTitle = true;
        internal bool ShowCustom;

        internal ActionBar(Activity activity)
        {
            this.activity = activity;
            Bar = new LinearLayout(activity);
            var homeView = new FrameLayout(activity);
            homeView.AddView(new ImageView(activity));
            homeView.AddView(new ImageView(activity) { Id = Android.Resource.Id.Home });
            Bar.AddView(homeView);
            custom = new FrameLayout(activity);
            Bar.AddView(custom);
        }

        public ActionBarDisplayOptions DisplayOptions
        {
            get { return (ShowTitle ? ActionBarDisplayOptions.ShowTitle : 0) | (ShowCustom ? ActionBarDisplayOptions.ShowCustom : 0); }
            set
            {
                ShowTitle = value.HasFlag(ActionBarDisplayOptions.ShowTitle);
                ShowCustom = value.HasFlag(ActionBarDisplayOptions.ShowCustom);
            }
        }

        public ActionBarNavigationMode NavigationMode { get; set; }

        public int SelectedNavigationIndex { get; private set; } = -1;

        public void SetHomeButtonEnabled(bool enabled) { }

        public void SetDisplayShowHomeEnabled(bool showHome) { }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { }

        public void SetDisplayShowTitleEnabled(bool showTitle) { ShowTitle = showTitle; }

        public void SetDisplayShowCustomEnabled(bool showCustom) { ShowCustom = showCustom; }

        public void SetBackgroundDrawable(Drawable d) { }

        public void SetStackedBackgroundDrawable(Drawable d) { }

        public void SetTitle(int resId) { Title = activity.GetString(resId); }

        public void Hide() { Hidden = true; }

        public void SetCustomView(int resId)
        {
            custom.RemoveAllViews();
            activity.LayoutInflater.Inflate(resId, custom, true);
        }

        internal View CustomView { get { return ShowCustom ? custom.GetChildAt(0) : null; } }

        public Tab NewTab() { return new Tab(this); }

        public void AddTab(Tab tab)
        {
            Tabs.Add(tab);
            if (SelectedNavigationIndex < 0) SetSelectedNavigationItem(0);
        }

        public Tab GetTabAt(int index) { return Tabs[index]; }

        public void SetSelectedNavigationItem(int position)
        {
            if (position == SelectedNavigationIndex) return;
            var old = SelectedNavigationIndex;
            SelectedNavigationIndex = position;
            if (old >= 0) Tabs[old].Raise(false);
            Tabs[position].Raise(true);
        }

        public class Tab : Java.Lang.Object
        {
            readonly ActionBar bar;

            internal Tab(ActionBar bar) { this.bar = bar; }

            public string Text { get; private set; }

            public event EventHandler<TabEventArgs> TabSelected;

            public event EventHandler<TabEventArgs> TabUnselected;

            public Tab SetText(string text) { Text = text; return this; }

            public Tab SetCustomView(View view) { return this; }

            public void Select() { bar.SetSelectedNavigationItem(bar.Tabs.IndexOf(this)); }

            internal void Raise(bool selected) { (selected ? TabSelected : TabUnselected)?.Invoke(this, new TabEventArgs()); }
        }

        public class TabEventArgs : EventArgs { }
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        internal readonly Activity Owner;
        internal readonly FrameLayout Root;
        internal FragmentCore Fragment;
        internal bool Cancelable = true;

        public Dialog(Context context)
        {
            Owner = (Activity)context;
            Root = new FrameLayout(context);
            Window = new Window(this);
        }

        public Window Window { get; }

        public void SetContentView(View view)
        {
            Root.RemoveAllViews();
            Root.AddView(view);
        }

        public void Show()
        {
            if (!Owner.Dialogs.Contains(this)) Owner.Dialogs.Add(this);
        }

        public void Dismiss()
        {
            Owner.Dialogs.Remove(this);
            if (Fragment != null) Owner.Fragments.Remove(Fragment);
        }

        internal virtual string Describe() { return ""; }

        /// <summary>
        /// What a press on this button would do; an unknown button is refused before anything happens.
        /// </summary>
        internal virtual Action Click(string button) { throw new ArgumentException("no button " + button); }
    }

    public class AlertDialog : Dialog
    {
        internal string Title;
        internal string Message;
        internal readonly Dictionary<string, KeyValuePair<string, EventHandler<DialogClickEventArgs>>> Buttons = new Dictionary<string, KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();

        AlertDialog(Context context) : base(context) { }

        internal override string Describe()
        {
            return (Title != null ? "title \"" + Title + "\" " : "") + (Message != null ? "message \"" + Message + "\" " : "")
                + string.Join(" ", Buttons.Select(b => "[" + b.Key + ": " + b.Value.Key + "]"));
        }

        internal override Action Click(string button)
        {
            var b = Buttons.FirstOrDefault(x => x.Key == button || x.Value.Key == button);
            if (b.Key == null) return base.Click(button);
            return () =>
            {
                b.Value.Value?.Invoke(this, new DialogClickEventArgs(b.Key == "positive" ? -1 : b.Key == "negative" ? -2 : -3));
                Dismiss();
            };
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;

            public Builder(Context context) { dialog = new AlertDialog(context); }

            public Builder SetTitle(string title) { dialog.Title = title; return this; }

            public Builder SetMessage(string message) { dialog.Message = message; return this; }

            public Builder SetCancelable(bool cancelable) { dialog.Cancelable = cancelable; return this; }

            public Builder SetView(View view) { dialog.SetContentView(view); return this; }

            Builder Button(string which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Buttons[which] = new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler);
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { return Button("positive", text, handler); }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { return Button("negative", text, handler); }

            public Builder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener)
            {
                return Button("negative", text, listener == null ? null : (EventHandler<DialogClickEventArgs>)((s, e) => listener.OnClick(dialog, e.Which)));
            }

            public AlertDialog Create() { return dialog; }

            public AlertDialog Show()
            {
                dialog.Show();
                return dialog;
            }
        }
    }

    public class Fragment : FragmentCore
    {
        public Activity Activity { get { return HostActivity; } }
    }

    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get { return ShownDialog; } }

        public bool Cancelable { get { return IsCancelable; } set { IsCancelable = value; } }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) { return new Dialog(Activity); }

        public virtual void OnCancel(IDialogInterface dialog) { }

        public void Show(FragmentManager manager, string tag) { ShowDialog(manager.Activity, tag); }

        public void Dismiss() { ShownDialog.Dismiss(); }

        internal override Dialog CreateDialog() { return OnCreateDialog(null); }

        internal override void Cancel() { OnCancel(ShownDialog); }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly Activity Activity;

        internal FragmentManager(Activity activity) { Activity = activity; }

        public FragmentTransaction BeginTransaction() { return new FragmentTransaction(Activity); }

        public Fragment FindFragmentByTag(string tag) { return Activity.Fragments.FirstOrDefault(f => f.Tag == tag) as Fragment; }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly Activity activity;
        readonly List<Action> adds = new List<Action>();

        internal FragmentTransaction(Activity activity) { this.activity = activity; }

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            adds.Add(() =>
            {
                var container = activity.FindViewById<ViewGroup>(containerViewId);
                fragment.Attach(activity, tag);
                fragment.CreateView(container);
                container.AddView(fragment.View);
            });
            return this;
        }

        public int Commit()
        {
            adds.ForEach(a => a());
            return 0;
        }
    }

    public class LoaderManager : Java.Lang.Object
    {
        /// <summary>
        /// Creates the loader and, for a cursor loader, runs its query and hands the result on.
        /// </summary>
        public Loader RestartLoader(int id, Bundle args, ILoaderCallbacks callback)
        {
            var loader = callback.OnCreateLoader(id, args);
            if (loader is CursorLoader cursorLoader) callback.OnLoadFinished(loader, cursorLoader.LoadInBackground());
            return loader;
        }

        public interface ILoaderCallbacks
        {
            Loader OnCreateLoader(int id, Bundle args);
            void OnLoadFinished(Loader loader, Java.Lang.Object data);
            void OnLoaderReset(Loader loader);
        }
    }
}

namespace Android.Device
{
    /// <summary>
    /// What the framework's and the support library's fragments share: attaching to an
    /// activity, creating the view, results, and showing as a dialog.
    /// </summary>
    public abstract class FragmentCore : Java.Lang.Object
    {
        internal Android.App.Activity HostActivity;
        internal Android.App.Dialog ShownDialog;
        internal bool IsCancelable = true;

        public string Tag { get; private set; }

        public View View { get; private set; }

        public Bundle Arguments { get; set; }

        public Android.Content.Res.Resources Resources { get { return HostActivity.Resources; } }

        public string GetString(int resId) { return HostActivity.GetString(resId); }

        public virtual void OnCreate(Bundle savedInstanceState) { }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return null; }

        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }

        public virtual void OnActivityCreated(Bundle savedInstanceState) { }

        public virtual void OnResume() { }

        public virtual void OnPrepareOptionsMenu(IMenu menu) { }

        public virtual bool OnOptionsItemSelected(IMenuItem item) { return false; }

        public void StartActivity(Intent intent) { HostActivity.StartActivity(intent); }

        public void StartActivityForResult(Intent intent, int requestCode) { Phone.Current.StartActivity(intent, this, requestCode); }

        internal virtual void DeliverResult(int requestCode, int resultCode, Intent data) { }

        internal virtual Android.App.Dialog CreateDialog() { return null; }

        internal virtual void Cancel() { }

        internal void Attach(Android.App.Activity activity, string tag)
        {
            HostActivity = activity;
            Tag = tag;
            if (!activity.Fragments.Contains(this)) activity.Fragments.Add(this);
        }

        bool created;

        internal void CreateView(ViewGroup container)
        {
            if (!created) OnCreate(null);
            created = true;
            if (ShownDialog == null) ShownDialog = CreateDialog();
            View = OnCreateView(HostActivity.LayoutInflater, container, null);
            if (View != null) OnViewCreated(View, null);
            OnActivityCreated(null);
        }

        internal void DestroyView(ViewGroup container)
        {
            container.RemoveView(View);
            View = null;
        }

        internal void ShowDialog(Android.App.Activity activity, string tag)
        {
            Attach(activity, tag);
            CreateView(null);
            if (View != null) ShownDialog.SetContentView(View);
            ShownDialog.Fragment = this;
            ShownDialog.Cancelable = IsCancelable;
            ShownDialog.Show();
            if (activity.Resumed) OnResume();
        }
    }
}
