// Stand-in for Mono.Android's Android.Runtime, Android.Resource, Android.Util, Android.OS,
// Android.Preferences, Android.Net, Android.Provider and Android.Database: only what the app
// calls, doing the plain work on the device stand-in (Android.Device.Phone).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Device;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Android
{
    /// <summary>
    /// The framework's own resources that the app names.
    /// </summary>
    public static class Resource
    {
        public static class Id
        {
            public const int Content = 16908290;
            public const int Text1 = 16908308;
            public const int Text2 = 16908309;
            public const int Title = 16908310;
            public const int Home = 16908332;
        }

        public static class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleListItem2 = 17367044;
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
        }

        public static class Attribute
        {
            public const int StateEnabled = 16842910;
            public const int StatePressed = 16842919;
        }
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
        string GetAttributeValue(string ns, string name);
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2
    }

    /// <summary>
    /// The device's fixed screen: 1080 x 1920 px at density 3.
    /// </summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 3f;
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
    }

    /// <summary>
    /// A cache that drops its least recently used entries once the sizes add up past MaxSize.
    /// </summary>
    public class LruCache : Java.Lang.Object
    {
        readonly LinkedList<KeyValuePair<Java.Lang.Object, Java.Lang.Object>> entries = new LinkedList<KeyValuePair<Java.Lang.Object, Java.Lang.Object>>();

        public LruCache(int maxSize) { MaxSize = maxSize; }

        public int MaxSize { get; }

        public int Size { get; private set; }

        protected virtual int SizeOf(Java.Lang.Object key, Java.Lang.Object value) { return 1; }

        LinkedListNode<KeyValuePair<Java.Lang.Object, Java.Lang.Object>> Node(Java.Lang.Object key)
        {
            for (var n = entries.First; n != null; n = n.Next)
                if (n.Value.Key.Equals(key)) return n;
            return null;
        }

        public Java.Lang.Object Get(Java.Lang.Object key)
        {
            var n = Node(key);
            if (n == null) return null;
            entries.Remove(n);
            entries.AddFirst(n);
            return n.Value.Value;
        }

        public Java.Lang.Object Put(Java.Lang.Object key, Java.Lang.Object value)
        {
            var old = Remove(key);
            entries.AddFirst(new KeyValuePair<Java.Lang.Object, Java.Lang.Object>(key, value));
            Size += SizeOf(key, value);
            while (Size > MaxSize && entries.Count > 0)
            {
                var last = entries.Last.Value;
                entries.RemoveLast();
                Size -= SizeOf(last.Key, last.Value);
            }
            return old;
        }

        public Java.Lang.Object Remove(Java.Lang.Object key)
        {
            var n = Node(key);
            if (n == null) return null;
            entries.Remove(n);
            Size -= SizeOf(n.Value.Key, n.Value.Value);
            return n.Value.Value;
        }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void PutString(string key, string value) { values[key] = value; }

        public void PutInt(string key, int value) { values[key] = value; }

        public string GetString(string key) { return values.TryGetValue(key, out var v) ? v as string : null; }

        public int GetInt(string key) { return values.TryGetValue(key, out var v) && v is int i ? i : 0; }
    }

    /// <summary>
    /// Runs at once on the device's single thread: pre, background, post.
    /// </summary>
    public abstract class AsyncTask : Java.Lang.Object
    {
        protected virtual void OnPreExecute() { }

        protected abstract Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params);

        protected virtual void OnPostExecute(Java.Lang.Object result) { }

        public AsyncTask Execute(params Java.Lang.Object[] @params)
        {
            OnPreExecute();
            OnPostExecute(DoInBackground(@params));
            return this;
        }
    }

    public enum BuildVersionCodes
    {
        JellyBeanMr1 = 17,
        M = 23
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt { get { return BuildVersionCodes.M; } }
        }
    }

    public static class Process
    {
        public static int MyPid() { return 4242; }

        /// <summary>
        /// Ends the app at once: nothing after this call runs.
        /// </summary>
        public static void KillProcess(int pid) { throw new ProcessKilledException(); }
    }

    public class ProcessKilledException : System.Exception { }

    public static class Environment
    {
        public static Java.IO.File ExternalStorageDirectory { get { return new Java.IO.File(Phone.Current.SdCard); } }
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) { return Phone.Current.Preferences; }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        readonly string text;

        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) { return new Uri(uriString); }

        public static Uri FromFile(Java.IO.File file) { return new Uri("file://" + file.AbsolutePath); }

        public static Uri FromParts(string scheme, string ssp, string fragment) { return new Uri(scheme + ":" + ssp + (fragment == null ? "" : "#" + fragment)); }

        public string Scheme { get { int i = text.IndexOf(':'); return i < 0 ? null : text.Substring(0, i); } }

        public string Authority { get { return Scheme == "content" || Scheme == "file" ? text.Substring(Scheme.Length + 3).Split('/', '?')[0] : null; } }

        public string Path { get { var rest = text.Substring(Scheme.Length + 3); int i = rest.IndexOf('/'); return i < 0 ? "" : rest.Substring(i).Split('?')[0]; } }

        public override string ToString() { return text; }
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected { get { return true; } }
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo { get { return Phone.Current.Network ? new NetworkInfo() : null; } }
    }
}

namespace Android.OS
{
    public interface IParcelable { }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        public static class Images
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri { get { return Android.Net.Uri.Parse("content://media/external/images/media"); } }
            }
        }

        public static class MediaColumns
        {
            public const string Data = "_data";
        }
    }
}

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        int Count { get; }
        bool MoveToFirst();
        bool MoveToNext();
        bool MoveToPosition(int position);
        int GetColumnIndexOrThrow(string columnName);
        string GetString(int columnIndex);
        void Close();
    }

    public class MatrixCursor : Java.Lang.Object, ICursor
    {
        readonly string[] columns;
        readonly List<Java.Lang.Object[]> rows = new List<Java.Lang.Object[]>();
        int position = -1;

        public MatrixCursor(string[] columnNames) { columns = columnNames; }

        public void AddRow(Java.Lang.Object[] columnValues) { rows.Add(columnValues); }

        public int Count { get { return rows.Count; } }

        public bool MoveToFirst() { position = 0; return rows.Count > 0; }

        public bool MoveToNext() { if (position < rows.Count) position++; return position < rows.Count; }

        public bool MoveToPosition(int position) { this.position = Math.Max(-1, Math.Min(position, rows.Count)); return position >= 0 && position < rows.Count; }

        public int GetColumnIndexOrThrow(string columnName)
        {
            int i = Array.IndexOf(columns, columnName);
            if (i < 0) throw new ArgumentException("column '" + columnName + "' does not exist");
            return i;
        }

        public string GetString(int columnIndex) { return (string)rows[position][columnIndex]; }

        public void Close() { }
    }

    /// <summary>
    /// What a content resolver hands out for another component's cursor.
    /// </summary>
    public class CrossProcessCursorWrapper : Java.Lang.Object, ICursor
    {
        readonly ICursor cursor;

        public CrossProcessCursorWrapper(ICursor cursor) { this.cursor = cursor; }

        public int Count { get { return cursor.Count; } }

        public bool MoveToFirst() { return cursor.MoveToFirst(); }

        public bool MoveToNext() { return cursor.MoveToNext(); }

        public bool MoveToPosition(int position) { return cursor.MoveToPosition(position); }

        public int GetColumnIndexOrThrow(string columnName) { return cursor.GetColumnIndexOrThrow(columnName); }

        public string GetString(int columnIndex) { return cursor.GetString(columnIndex); }

        public void Close() { cursor.Close(); }
    }
}
