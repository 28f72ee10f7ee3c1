// Part of the device stand-in: the app's shared preferences, kept in a file in its data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;

namespace Android.Device
{
    internal class SharedPreferences : Java.Lang.Object, ISharedPreferences, ISharedPreferencesEditor
    {
        readonly string file;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal SharedPreferences(string file)
        {
            this.file = file;
            if (!File.Exists(file)) return;
            foreach (var line in File.ReadAllLines(file))
            {
                var parts = line.Split('\t');
                values[parts[1]] = parts[0] == "int" ? int.Parse(parts[2]) : parts[0] == "bool" ? bool.Parse(parts[2]) : (object)parts[2];
            }
        }

        internal object this[string key]
        {
            get { return values.TryGetValue(key, out var v) ? v : null; }
            set { values[key] = value; Apply(); }
        }

        public string GetString(string key, string defValue) { return values.TryGetValue(key, out var v) && v is string s ? s : defValue; }

        public int GetInt(string key, int defValue) { return values.TryGetValue(key, out var v) && v is int i ? i : defValue; }

        public bool GetBoolean(string key, bool defValue) { return values.TryGetValue(key, out var v) && v is bool b ? b : defValue; }

        public ISharedPreferencesEditor Edit() { return this; }

        public ISharedPreferencesEditor PutString(string key, string value) { values[key] = value; return this; }

        public ISharedPreferencesEditor PutInt(string key, int value) { values[key] = value; return this; }

        public ISharedPreferencesEditor PutBoolean(string key, bool value) { values[key] = value; return this; }

        public void Apply()
        {
            File.WriteAllLines(file, values.Select(p => (p.Value is int ? "int" : p.Value is bool ? "bool" : "string") + "\t" + p.Key + "\t" + p.Value));
        }
    }
}
