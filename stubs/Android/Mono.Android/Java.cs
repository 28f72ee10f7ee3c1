// Stand-in for Mono.Android's Java.* bindings (Java.Lang, Java.IO, Java.Nio.Channels, Java.Net,
// Java.Util) and Org.Json, on plain .NET: only the members the app calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;

namespace Java.Lang
{
    /// <summary>
    /// Base of the Java types. A value made from a string, number or bool wraps it, as Xamarin's
    /// conversions do, and converts back.
    /// </summary>
    public class Object : IDisposable
    {
        readonly object value;

        public Object() { }

        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }

        Object(object value) { this.value = value; }

        public Class Class { get { return new Class(GetType()); } }

        public void Dispose() { }

        public override string ToString() { return value != null ? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) : base.ToString(); }

        public override bool Equals(object obj) { return value != null && obj is Object o ? value.Equals(o.value) : base.Equals(obj); }

        public override int GetHashCode() { return value != null ? value.GetHashCode() : base.GetHashCode(); }

        public static implicit operator Object(string value) { return value == null ? null : new Object(value); }
        public static implicit operator Object(int value) { return new Object(value); }
        public static implicit operator Object(long value) { return new Object(value); }
        public static implicit operator Object(bool value) { return new Object(value); }
        public static implicit operator Object(double value) { return new Object(value); }
        public static explicit operator string(Object value) { return value == null ? null : value.ToString(); }
        public static explicit operator int(Object value) { return Convert.ToInt32(value.value); }
        public static explicit operator long(Object value) { return Convert.ToInt64(value.value); }
        public static explicit operator bool(Object value) { return Convert.ToBoolean(value.value); }
        public static explicit operator double(Object value) { return Convert.ToDouble(value.value); }
    }

    public class Class : Object
    {
        readonly Type type;

        internal Class(Type type) { this.type = type; }

        public Reflect.Field GetDeclaredField(string name)
        {
            return new Reflect.Field(type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public));
        }
    }

    public class Exception : System.Exception
    {
        public Exception() { }

        public Exception(string message) : base(message) { }

        public void PrintStackTrace() { Console.Error.WriteLine(GetType().FullName + ": " + Message); }
    }

    public class IllegalArgumentException : Exception
    {
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class Runtime : Object
    {
        public static Runtime GetRuntime() { return new Runtime(); }

        /// <summary>
        /// A phone's heap limit: 256 MB.
        /// </summary>
        public long MaxMemory() { return 256L * 1024 * 1024; }
    }

    public class Thread : Object
    {
        public static void Sleep(long millis) { System.Threading.Thread.Sleep((int)millis); }
    }
}

namespace Java.Lang.Reflect
{
    public class Field : Object
    {
        readonly System.Reflection.FieldInfo field;

        internal Field(System.Reflection.FieldInfo field)
        {
            if (field == null) throw new Java.Lang.Exception("NoSuchFieldException");
            this.field = field;
        }

        public bool Accessible { get; set; }

        public Object Get(Object obj) { return (Object)field.GetValue(obj); }
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message) { }
    }

    public class UnsupportedEncodingException : IOException
    {
        public UnsupportedEncodingException(string message) : base(message) { }
    }

    public class File : Java.Lang.Object
    {
        public File(string path) { AbsolutePath = System.IO.Path.GetFullPath(path); }

        public string AbsolutePath { get; }

        public string Path { get { return AbsolutePath; } }

        public override string ToString() { return AbsolutePath; }
    }

    public class FileInputStream : Java.Lang.Object
    {
        public FileInputStream(File file) { Channel = new Java.Nio.Channels.FileChannel(new FileStream(file.AbsolutePath, FileMode.Open, FileAccess.Read)); }

        public Java.Nio.Channels.FileChannel Channel { get; }
    }

    public class FileOutputStream : Java.Lang.Object
    {
        public FileOutputStream(File file) { Channel = new Java.Nio.Channels.FileChannel(new FileStream(file.AbsolutePath, FileMode.Create, FileAccess.Write)); }

        public Java.Nio.Channels.FileChannel Channel { get; }
    }

    public class InputStreamReader : Java.Lang.Object
    {
        internal readonly StreamReader Reader;

        public InputStreamReader(Stream stream) { Reader = new StreamReader(stream); }
    }

    public class BufferedReader : Java.Lang.Object
    {
        readonly StreamReader reader;

        public BufferedReader(InputStreamReader reader) { this.reader = reader.Reader; }

        public string ReadLine() { return reader.ReadLine(); }

        public void Close() { reader.Dispose(); }
    }
}

namespace Java.Nio.Channels
{
    public class FileChannel : Java.Lang.Object
    {
        readonly FileStream stream;

        internal FileChannel(FileStream stream) { this.stream = stream; }

        public long Size() { return stream.Length; }

        public long TransferFrom(FileChannel src, long position, long count)
        {
            stream.Position = position;
            var buffer = new byte[count];
            int read = src.stream.Read(buffer, 0, (int)count);
            stream.Write(buffer, 0, read);
            return read;
        }

        public void Close() { stream.Dispose(); }
    }
}

namespace Java.Net
{
    public class URL : Java.Lang.Object
    {
        readonly string url;

        public URL(string url) { this.url = url; }

        public URLConnection OpenConnection() { return new HttpURLConnection(url); }
    }

    public class URLConnection : Java.Lang.Object { }

    /// <summary>
    /// A real HTTP GET; it fails, as on a phone, while the device's network is off.
    /// </summary>
    public class HttpURLConnection : URLConnection
    {
        static readonly HttpClient client = new HttpClient();
        readonly string url;
        byte[] body;

        internal HttpURLConnection(string url) { this.url = url; }

        public void Connect()
        {
            if (!Android.Device.Phone.Current.Network) throw new Java.IO.IOException("Unable to resolve host: no network");
            try
            {
                body = client.GetByteArrayAsync(url).GetAwaiter().GetResult();
            }
            catch (HttpRequestException e)
            {
                throw new Java.IO.IOException(e.Message);
            }
        }

        public Stream InputStream
        {
            get
            {
                if (body == null) Connect();
                return new MemoryStream(body);
            }
        }

        public void Disconnect() { body = null; }
    }

    public static class URLEncoder
    {
        public static string Encode(string s, string enc) { return System.Net.WebUtility.UrlEncode(s); }
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public Locale(string language) { Language = language; Country = ""; }

        public Locale(string language, string country) { Language = language; Country = country; }

        /// <summary>
        /// The device's own locale.
        /// </summary>
        public static Locale Default { get { return new Locale("en", "US"); } }

        public string Language { get; }

        public string Country { get; }

        public override string ToString() { return Country.Length == 0 ? Language : Language + "_" + Country; }
    }
}

namespace Org.Json
{
    public class JSONException : Java.Lang.Exception
    {
        public JSONException(string message) : base(message) { }
    }

    public class JSONObject : Java.Lang.Object
    {
        readonly JsonElement element;

        public JSONObject(string json)
        {
            try
            {
                element = JsonDocument.Parse(json).RootElement;
            }
            catch (JsonException e)
            {
                throw new JSONException(e.Message);
            }
            if (element.ValueKind != JsonValueKind.Object) throw new JSONException("Value is not a JSONObject");
        }

        internal JSONObject(JsonElement element) { this.element = element; }

        JsonElement Member(string name)
        {
            JsonElement value;
            if (!element.TryGetProperty(name, out value) || value.ValueKind == JsonValueKind.Null) throw new JSONException("No value for " + name);
            return value;
        }

        internal static Java.Lang.Object Wrap(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return new JSONObject(e);
                case JsonValueKind.Array: return new JSONArray(e);
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return e.ToString();
            }
        }

        public Java.Lang.Object Get(string name) { return Wrap(Member(name)); }

        public string GetString(string name) { return Get(name).ToString(); }

        public JSONObject GetJSONObject(string name) { return Get(name) as JSONObject ?? throw new JSONException(name + " is not a JSONObject"); }

        public JSONArray GetJSONArray(string name) { return Get(name) as JSONArray ?? throw new JSONException(name + " is not a JSONArray"); }
    }

    public class JSONArray : Java.Lang.Object
    {
        readonly List<JsonElement> items;

        internal JSONArray(JsonElement element) { items = element.EnumerateArray().ToList(); }

        public int Length() { return items.Count; }

        public Java.Lang.Object Get(int index)
        {
            if (index < 0 || index >= items.Count) throw new JSONException("Index " + index + " out of range");
            return JSONObject.Wrap(items[index]);
        }
    }
}
