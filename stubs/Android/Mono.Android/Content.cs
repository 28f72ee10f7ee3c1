// Stand-in for Mono.Android's Android.Content (with .PM and .Res): contexts, intents, shared
// preferences, content providers and loaders, dialogs' interfaces, resources and configuration.
// They hand their work to the device stand-in (Android.Device.Phone).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Content.Res;
using Android.Database;
using Android.Device;
using Android.Graphics;
using Android.Util;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string InputMethodService = "input_method";

        public virtual Resources Resources { get { return Phone.Current.Resources; } }

        public Context ApplicationContext { get { return Phone.Current.Application; } }

        public Context BaseContext { get { return this; } }

        public string PackageName { get { return Phone.Current.Package; } }

        public ContentResolver ContentResolver { get { return new ContentResolver(); } }

        public AssetManager Assets { get { return new AssetManager(); } }

        public string GetString(int resId) { return Resources.GetString(resId); }

        public string GetString(int resId, params Java.Lang.Object[] formatArgs)
        {
            int i = 0;
            return Regex.Replace(GetString(resId), "%(\\d+\\$)?[sd]", m => i < formatArgs.Length ? formatArgs[i++].ToString() : m.Value);
        }

        public Java.Lang.Object GetSystemService(string name)
        {
            if (name == ConnectivityService) return new Android.Net.ConnectivityManager();
            if (name == InputMethodService) return new Android.Views.InputMethods.InputMethodManager();
            return null;
        }

        public virtual void StartActivity(Intent intent) { Phone.Current.StartActivity(intent, null, -1); }
    }

    public class ContextWrapper : Context { }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1,
        NewTask = 0x10000000
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionSearch = "android.intent.action.SEARCH";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        internal readonly Dictionary<string, object> Extras = new Dictionary<string, object>();
        internal System.Type Component;

        public Intent() { }

        public Intent(string action) { Action = action; }

        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

        public Intent(Context packageContext, System.Type type) { Component = type; }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; private set; }

        public string Type { get; private set; }

        public ActivityFlags Flags { get; private set; }

        public Intent SetAction(string action) { Action = action; return this; }

        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }

        public Intent SetType(string type) { Type = type; return this; }

        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        public Intent PutExtra(string name, string value) { Extras[name] = value; return this; }

        public Intent PutExtra(string name, int value) { Extras[name] = value; return this; }

        public Intent PutExtra(string name, bool value) { Extras[name] = value; return this; }

        public Intent PutExtra(string name, Android.OS.IParcelable value) { Extras[name] = value; return this; }

        public string GetStringExtra(string name) { return Extras.TryGetValue(name, out var v) ? v as string : null; }

        public int GetIntExtra(string name, int defaultValue) { return Extras.TryGetValue(name, out var v) && v is int i ? i : defaultValue; }

        internal object GetExtra(string name) { return Extras.TryGetValue(name, out var v) ? v : null; }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.Extras[ExtraIntent] = target;
            chooser.Extras[ExtraTitle] = title;
            return chooser;
        }
    }

    public class ActivityNotFoundException : Java.Lang.Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        int GetInt(string key, int defValue);
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        void Apply();
    }

    public interface IDialogInterface { }

    public interface IDialogInterfaceOnClickListener
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }

        public int Which { get; }
    }

    public class ContentValues : Java.Lang.Object { }

    public abstract class ContentProvider : Java.Lang.Object
    {
        public Context Context { get; internal set; }

        public abstract bool OnCreate();

        public abstract ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder);

        public abstract Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values);

        public abstract int Update(Android.Net.Uri uri, ContentValues values, string selection, string[] selectionArgs);

        public abstract int Delete(Android.Net.Uri uri, string selection, string[] selectionArgs);

        public abstract string GetType(Android.Net.Uri uri);
    }

    public class ContentResolver : Java.Lang.Object
    {
        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            return Phone.Current.Query(uri, projection, selection, selectionArgs, sortOrder);
        }
    }

    public class UriMatcher : Java.Lang.Object
    {
        public const int NoMatch = -1;
        readonly int noMatch;
        readonly Dictionary<string, int> codes = new Dictionary<string, int>();

        public UriMatcher(int code) { noMatch = code; }

        public void AddURI(string authority, string path, int code) { codes[authority + "/" + path] = code; }

        public int Match(Android.Net.Uri uri) { return codes.TryGetValue(uri.Authority + uri.Path, out var c) ? c : noMatch; }
    }

    public class Loader : Java.Lang.Object { }

    public class CursorLoader : Loader
    {
        readonly Context context;
        readonly Android.Net.Uri uri;
        readonly string[] projection;
        readonly string selection;
        readonly string[] selectionArgs;
        readonly string sortOrder;

        public CursorLoader(Context context, Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            this.context = context;
            this.uri = uri;
            this.projection = projection;
            this.selection = selection;
            this.selectionArgs = selectionArgs;
            this.sortOrder = sortOrder;
        }

        public Java.Lang.Object LoadInBackground() { return (Java.Lang.Object)context.ContentResolver.Query(uri, projection, selection, selectionArgs, sortOrder); }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Unspecified = -1,
        Portrait = 1
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3
    }
}

namespace Android.Content.Res
{
    public class AssetManager : Java.Lang.Object { }

    public class Configuration : Java.Lang.Object
    {
        public Java.Util.Locale Locale { get; set; }
    }

    /// <summary>
    /// The app's resources: its strings, arrays and colours from Resources/values, and the names
    /// of its ids found on its generated Resource class.
    /// </summary>
    public class Resources : Java.Lang.Object
    {
        readonly Phone phone;

        internal Resources(Phone phone)
        {
            this.phone = phone;
            Configuration = new Configuration { Locale = Java.Util.Locale.Default };
        }

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        public Configuration Configuration { get; private set; }

        public void UpdateConfiguration(Configuration config, DisplayMetrics dm) { Configuration = config; }

        string Value(Dictionary<string, string> table, int id, string type)
        {
            var name = phone.Names.TryGetValue(id, out var n) && n.Type == type ? n.Name : null;
            if (name == null || !table.ContainsKey(name)) throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            return table[name];
        }

        public string GetString(int id) { return Value(phone.Strings, id, "string"); }

        internal string[] GetStringArray(int id)
        {
            var name = phone.Names.TryGetValue(id, out var n) ? n.Name : null;
            if (name == null || !phone.Arrays.ContainsKey(name)) throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            return phone.Arrays[name];
        }

        public Color GetColor(int id) { return Color.ParseColor(Value(phone.Colors, id, "color")); }

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            return phone.Ids.TryGetValue(defType + "/" + name, out var id) ? id : 0;
        }

        public string GetResourceName(int resid)
        {
            if (!phone.Names.TryGetValue(resid, out var n)) throw new NotFoundException("Unable to find resource ID #0x" + resid.ToString("x"));
            return phone.Package + ":" + n.Type + "/" + n.Name;
        }

        public class NotFoundException : Java.Lang.Exception
        {
            public NotFoundException(string message) : base(message) { }
        }
    }
}
