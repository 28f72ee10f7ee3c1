// Part of the device stand-in: builds views from the app's layout XML (element names to view
// classes, @+id/x to the app's Resource.Id.x, @android:id/x to Android.Resource.Id), the
// framework's list and spinner item layouts, and menus from the app's menu XML.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Device
{
    internal static class Inflater
    {
        static readonly XNamespace Ns = "http://schemas.android.com/apk/res/android";

        class Attributes : Java.Lang.Object, IAttributeSet
        {
            readonly XElement element;

            public Attributes(XElement element) { this.element = element; }

            public string GetAttributeValue(string ns, string name) { return (string)element.Attribute(XName.Get(name, ns ?? "")); }
        }

        internal static View Inflate(Context context, int layout, ViewGroup root)
        {
            var framework = Framework(context, layout);
            if (framework != null) return framework;
            var phone = Phone.Current;
            var file = Path.Combine(phone.ResourceDir, "layout", phone.Name(layout, "layout") + ".xml");
            return Build(context, XDocument.Load(file).Root, root);
        }

        static View Framework(Context context, int layout)
        {
            switch (layout)
            {
                case Android.Resource.Layout.SimpleListItem1:
                case Android.Resource.Layout.SimpleSpinnerItem:
                case Android.Resource.Layout.SimpleSpinnerDropDownItem:
                    return new TextView(context) { Id = Android.Resource.Id.Text1, LayoutParameters = new ViewGroup.LayoutParams(-1, -2) };
                case Android.Resource.Layout.SimpleListItem2:
                    var twoLines = new LinearLayout(context) { Orientation = Orientation.Vertical, LayoutParameters = new ViewGroup.LayoutParams(-1, -2) };
                    twoLines.AddView(new TextView(context) { Id = Android.Resource.Id.Text1 });
                    twoLines.AddView(new TextView(context) { Id = Android.Resource.Id.Text2 });
                    return twoLines;
            }
            return null;
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        static Type ViewType(string name)
        {
            if (types.TryGetValue(name, out var known)) return known;
            var candidates = new[] { Phone.Current.App, typeof(View).Assembly }.SelectMany(a => a.GetTypes()).Where(t => typeof(View).IsAssignableFrom(t));
            var type = name.Contains('.')
                ? candidates.FirstOrDefault(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase))
                : candidates.FirstOrDefault(t => t.FullName == "Android.Widget." + name || t.FullName == "Android.Views." + name);
            return types[name] = type ?? throw new InvalidOperationException("Binary XML: error inflating class " + name);
        }

        static string Attr(XElement e, string name) { return (string)e.Attribute(Ns + name); }

        internal static int Dimension(string value)
        {
            switch (value)
            {
                case null:
                case "wrap_content": return ViewGroup.LayoutParams.WrapContent;
                case "match_parent":
                case "fill_parent": return ViewGroup.LayoutParams.MatchParent;
            }
            var number = float.Parse(new string(value.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray()), System.Globalization.CultureInfo.InvariantCulture);
            return (int)(value.EndsWith("px") ? number : number * Phone.Current.Resources.DisplayMetrics.Density);
        }

        /// <summary>
        /// A literal, or the string a @string/ reference names.
        /// </summary>
        internal static string Text(string value)
        {
            return value != null && value.StartsWith("@string/") ? Phone.Current.Strings[value.Substring(8)] : value;
        }

        static View Build(Context context, XElement e, ViewGroup parent)
        {
            var type = ViewType(e.Name.LocalName);
            var ctor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            var view = (View)(ctor != null ? ctor.Invoke(new object[] { context, new Attributes(e) }) : Activator.CreateInstance(type, context));
            var phone = Phone.Current;
            var id = Attr(e, "id");
            if (id != null) view.Id = id.StartsWith("@android:id/")
                ? (int)typeof(Android.Resource.Id).GetField(char.ToUpper(id[12]) + id.Substring(13)).GetValue(null)
                : phone.Ids["id/" + id.Substring(id.IndexOf('/') + 1)];
            if (Attr(e, "tag") != null) view.Tag = Attr(e, "tag");
            if (Attr(e, "visibility") != null) view.Visibility = (ViewStates)Enum.Parse(typeof(ViewStates), Attr(e, "visibility"), true);
            var lp = parent != null ? parent.NewLayoutParams(Dimension(Attr(e, "layout_width")), Dimension(Attr(e, "layout_height")))
                : new ViewGroup.MarginLayoutParams(Dimension(Attr(e, "layout_width")), Dimension(Attr(e, "layout_height")));
            if (lp is LinearLayout.LayoutParams llp && Attr(e, "layout_weight") != null) llp.Weight = float.Parse(Attr(e, "layout_weight"), System.Globalization.CultureInfo.InvariantCulture);
            view.LayoutParameters = lp;
            if (view is TextView text)
            {
                text.Text = Text(Attr(e, "text")) ?? "";
                text.Hint = Text(Attr(e, "hint"));
            }
            if (view is CompoundButton button && Attr(e, "checked") == "true") button.Checked = true;
            if (view is ImageView image && Attr(e, "src") != null) image.SetImageResource(phone.Ids["drawable/" + Attr(e, "src").Substring(10)]);
            if (view is LinearLayout linear && Attr(e, "orientation") == "vertical") linear.Orientation = Orientation.Vertical;
            if (view is ViewGroup group)
                foreach (var child in e.Elements()) group.AddView(Build(context, child, group));
            return view;
        }

        internal static void InflateMenu(int menuRes, Menu menu)
        {
            var phone = Phone.Current;
            var file = Path.Combine(phone.ResourceDir, "menu", phone.Name(menuRes, "menu") + ".xml");
            foreach (var item in XDocument.Load(file).Root.Elements("item"))
            {
                menu.Items.Add(new MenuItem
                {
                    ItemId = phone.Ids["id/" + Attr(item, "id").Substring(5)],
                    Title = Text(Attr(item, "title")),
                    IsCheckable = Attr(item, "checkable") == "true",
                    IsChecked = Attr(item, "checked") == "true",
                    IsVisible = Attr(item, "visible") != "false"
                });
            }
        }
    }
}
