// The device stand-in: a phone that boots the app (manifest package, its [Application] class,
// data and external storage folders), runs its activity stack, shows dialogs, menus, toasts and
// other apps' intents, answers for the gallery, camera and crop apps and the search box, and
// takes a user's actions. The console in stubs/Device and the tests both drive it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Database;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;

namespace Android.Device
{
    public class Phone
    {
        public static Phone Current { get; private set; }

        internal readonly Assembly App;
        internal readonly string ResourceDir;
        internal readonly string Package;
        internal readonly Dictionary<int, (string Type, string Name)> Names = new Dictionary<int, (string Type, string Name)>();
        internal readonly Dictionary<string, int> Ids = new Dictionary<string, int>();
        internal readonly Dictionary<string, string> Strings = new Dictionary<string, string>();
        internal readonly Dictionary<string, string[]> Arrays = new Dictionary<string, string[]>();
        internal readonly Dictionary<string, string> Colors = new Dictionary<string, string>();
        internal readonly SharedPreferences Preferences;
        internal Resources Resources;
        internal Application Application;
        internal PopupMenu Popup;
        internal bool SearchOpen;
        readonly List<Activity> stack = new List<Activity>();
        readonly Queue<Action> pending = new Queue<Action>();
        readonly Dictionary<string, ContentProvider> providers = new Dictionary<string, ContentProvider>();
        readonly List<string> media = new List<string>();
        (Intent Intent, object From, int Code)? waiting;
        List<string[]> suggestions;
        string ended;
        int shownToasts;
        int shownIntents;

        /// <summary>
        /// A phone keeping its data under root: the app's data folder (HOME, with Documents) and
        /// the external storage.
        /// </summary>
        public Phone(string root, Assembly app)
        {
            App = app;
            var appDir = System.IO.Path.GetDirectoryName(app.Location);
            ResourceDir = System.IO.Path.Combine(appDir, "Resources");
            DataDir = System.IO.Path.Combine(root, "data");
            SdCard = System.IO.Path.Combine(root, "sdcard");
            Directory.CreateDirectory(System.IO.Path.Combine(DataDir, "Documents"));
            Directory.CreateDirectory(SdCard);
            System.Environment.SetEnvironmentVariable("HOME", DataDir);
            Package = XDocument.Load(System.IO.Path.Combine(appDir, "Properties", "AndroidManifest.xml")).Root.Attribute("package").Value;
            Preferences = new SharedPreferences(System.IO.Path.Combine(DataDir, "shared_prefs.txt"));
            var resource = app.GetTypes().First(t => t.Name == "Resource" && t.GetNestedType("Id") != null);
            foreach (var kind in resource.GetNestedTypes().Where(t => t.Name != "Styleable"))
                foreach (var field in kind.GetFields().Where(f => f.IsLiteral && f.FieldType == typeof(int)))
                {
                    var type = kind.Name.ToLowerInvariant();
                    Names[(int)field.GetValue(null)] = (type, field.Name);
                    Ids[type + "/" + field.Name] = (int)field.GetValue(null);
                }
            foreach (var file in Directory.GetFiles(System.IO.Path.Combine(ResourceDir, "values"), "*.xml"))
                foreach (var e in XDocument.Load(file).Root.Elements())
                {
                    var name = (string)e.Attribute("name");
                    if (e.Name == "string") Strings[name] = Unescape(e.Value);
                    else if (e.Name == "string-array") Arrays[name] = e.Elements("item").Select(i => Inflater.Text(Unescape(i.Value))).ToArray();
                    else if (e.Name == "color") Colors[name] = e.Value.Trim();
                }
            Current = this;
        }

        static string Unescape(string s) { return s.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n"); }

        public string DataDir { get; }

        public string SdCard { get; }

        public bool Network { get; set; } = true;

        public List<string> Toasts { get; } = new List<string>();

        /// <summary>
        /// What the device showed of intents the app sent to other apps.
        /// </summary>
        public List<string> Intents { get; } = new List<string>();

        public Activity Top { get { return stack.LastOrDefault(); } }

        public Dialog TopDialog { get { return Top?.Dialogs.LastOrDefault(); } }

        internal string Name(int id, string type)
        {
            if (!Names.TryGetValue(id, out var n) || n.Type != type) throw new Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            return n.Name;
        }

        internal string DrawablePath(int id) { return System.IO.Path.Combine(ResourceDir, "drawable", Name(id, "drawable") + ".png"); }

        internal Drawable GetDrawable(int id)
        {
            var bitmap = BitmapFactory.DecodeResource(Resources, id);
            if (bitmap == null) throw new Resources.NotFoundException("Drawable " + Name(id, "drawable"));
            return new BitmapDrawable(bitmap);
        }

        /// <summary>
        /// Starts the app afresh: a new application object, then its launcher activity.
        /// </summary>
        public void Launch()
        {
            Current = this;
            stack.Clear();
            pending.Clear();
            providers.Clear();
            waiting = null;
            Popup = null;
            ended = null;
            Resources = new Resources(this);
            var appType = App.GetTypes().First(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
            Application = (Application)Activator.CreateInstance(appType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            Application.Context = Application;
            var main = App.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Act(() =>
            {
                Application.OnCreate();
                StartActivity(new Intent(Application, main), null, -1);
            });
        }

        void Act(Action action)
        {
            try
            {
                action();
                Settle();
            }
            catch (ProcessKilledException)
            {
                End("(the app ended)");
            }
            catch (Exception e)
            {
                End("(the app stopped: " + e.GetType().Name + ")");
                throw;
            }
        }

        void End(string how)
        {
            stack.Clear();
            pending.Clear();
            waiting = null;
            Popup = null;
            ended = how;
        }

        /// <summary>
        /// Runs the activity starts and finishes the last step asked for, resumes the activity on
        /// top, builds its options menu, and lays out the screen.
        /// </summary>
        void Settle()
        {
            while (true)
            {
                while (pending.Count > 0) pending.Dequeue()();
                var top = Top;
                if (top == null || waiting != null) break;
                if (!top.Resumed) top.PerformResume();
                else if (top.OptionsMenu == null) top.BuildMenu();
                else if (pending.Count == 0) break;
            }
            var screen = Top;
            if (screen == null) return;
            foreach (var root in new View[] { screen.ActionBar.Bar, screen.Content }.Concat(screen.Dialogs.Select(d => d.Root)).ToList())
            {
                root.Measure(View.MeasureSpec.MakeMeasureSpec(1080, View.MeasureSpec.Exactly), View.MeasureSpec.MakeMeasureSpec(1920, View.MeasureSpec.AtMost));
                root.Layout();
            }
        }

        internal void StartActivity(Intent intent, object from, int requestCode)
        {
            if (intent.Component == null)
            {
                Intents.Add(Describe(intent));
                if (requestCode >= 0)
                {
                    waiting = (intent, from, requestCode);
                    Top?.PerformPause();
                }
                return;
            }
            pending.Enqueue(() => Open(intent, from, requestCode));
        }

        void Open(Intent intent, object from, int requestCode)
        {
            suggestions = null;
            var attr = intent.Component.GetCustomAttribute<ActivityAttribute>();
            var top = Top;
            if (top != null && top.GetType() == intent.Component && !top.Finishing && attr?.LaunchMode == LaunchMode.SingleTop)
            {
                top.PerformPause();
                top.PerformNewIntent(intent);
                return;
            }
            if (top != null)
            {
                top.PerformPause();
                if (top.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) stack.Remove(top);
            }
            Create(intent, requestCode >= 0 ? from : null, requestCode, stack.Count);
        }

        void Create(Intent intent, object resultTo, int requestCode, int index)
        {
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            activity.ResultTo = resultTo;
            activity.RequestCode = requestCode;
            activity.ActionBar.Title = Inflater.Text(intent.Component.GetCustomAttribute<ActivityAttribute>()?.Label);
            stack.Insert(index, activity);
            activity.PerformCreate();
        }

        internal void Finish(Activity activity)
        {
            if (activity.Finishing) return;
            activity.Finishing = true;
            pending.Enqueue(() =>
            {
                activity.PerformPause();
                if (!stack.Remove(activity)) return;
                Popup = null;
                SearchOpen = false;
                suggestions = null;
                if (activity.ResultTo != null) Deliver(activity.ResultTo, activity.RequestCode, activity.ResultCode, activity.ResultData);
            });
        }

        internal void Recreate(Activity activity)
        {
            pending.Enqueue(() =>
            {
                int index = stack.IndexOf(activity);
                if (index < 0) return;
                activity.PerformPause();
                stack.RemoveAt(index);
                Create(activity.Intent, activity.ResultTo, activity.RequestCode, index);
            });
        }

        static void Deliver(object to, int requestCode, Result result, Intent data)
        {
            if (to is Activity activity) activity.DeliverResult(requestCode, result, data);
            else ((FragmentCore)to).DeliverResult(requestCode, (int)result, data);
        }

        internal ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            if (uri.Authority == "media")
            {
                var cursor = new MatrixCursor(new[] { MediaStore.MediaColumns.Data });
                cursor.AddRow(new Java.Lang.Object[] { media[int.Parse(uri.Path.Split('/').Last())] });
                return cursor;
            }
            if (!providers.TryGetValue(uri.Authority, out var provider))
            {
                var type = App.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ContentProviderAttribute>()?.Authorities.Contains(uri.Authority) == true);
                if (type == null) return null;
                provider = providers[uri.Authority] = (ContentProvider)Activator.CreateInstance(type);
                provider.Context = Application;
                provider.OnCreate();
            }
            var result = provider.Query(uri, projection, selection, selectionArgs, sortOrder);
            return result == null ? null : new CrossProcessCursorWrapper(result);
        }

        // ---- the user's actions ----

        IEnumerable<View> Walk(View view)
        {
            yield return view;
            if (view is ViewGroup group)
                foreach (var child in group.Ordered)
                    foreach (var v in Walk(child)) yield return v;
        }

        IEnumerable<View> Roots
        {
            get
            {
                if (TopDialog != null) return new View[] { TopDialog.Root };
                return Top == null ? new View[0] : new View[] { Top.ActionBar.Bar, Top.Content };
            }
        }

        string IdName(View view)
        {
            if (Names.TryGetValue(view.Id, out var n) && n.Type == "id") return n.Name;
            var framework = typeof(Android.Resource.Id).GetFields().FirstOrDefault(f => (int)f.GetValue(null) == view.Id);
            return framework != null ? framework.Name.ToLowerInvariant() : view.Id == View.NoId ? "-" : view.Id.ToString();
        }

        /// <summary>
        /// The view on the top window with this id name, tag, number or class name.
        /// </summary>
        public View Find(string name)
        {
            return Roots.SelectMany(Walk).FirstOrDefault(v => IdName(v) == name || v.Tag?.ToString() == name || v.GetType().Name == name)
                ?? throw new ArgumentException("no view " + name + " on the screen");
        }

        public T Find<T>(string name) where T : View { return (T)Find(name); }

        View Reachable(string name)
        {
            var view = Find(name);
            for (var v = view; v != null; v = v.Parent)
                if (v.Visibility != ViewStates.Visible) throw new InvalidOperationException(name + " is not shown");
            if (!view.Enabled) throw new InvalidOperationException(name + " is disabled");
            return view;
        }

        void Touch(Action action)
        {
            Act(() =>
            {
                if (TopDialog != null || Top == null) action();
                else Top.DispatchTouchEvent(new MotionEvent(action));
            });
        }

        public void Tap(string name) { var v = Reachable(name); Touch(() => v.PerformClick()); }

        public void LongTap(string name) { var v = Reachable(name); Touch(() => v.PerformLongClick()); }

        public void Type(string name, string text) { var v = (TextView)Reachable(name); Act(() => v.Text = text); }

        public void Select(string name, int row) { var v = (Spinner)Reachable(name); Touch(() => v.SetSelection(row)); }

        public void SetNumber(string name, int value) { var v = (NumberPicker)Reachable(name); Act(() => v.Value = value); }

        public void Row(string name, int row, bool longTap = false)
        {
            var v = (AdapterView)Reachable(name);
            if (row < 0 || row >= v.Rows.Count) throw new ArgumentException("no row " + row);
            Touch(() => v.ClickRow(row, longTap));
        }

        public void Swipe(string name, int page) { var v = (ViewPager)Reachable(name); Touch(() => v.SetCurrentItem(page, true)); }

        public void Tab(int index)
        {
            var tab = Top?.ActionBar.Tabs.ElementAtOrDefault(index) ?? throw new ArgumentException("no tab " + index);
            Act(() => tab.Select());
        }

        public void Menu(string name)
        {
            var popup = Popup;
            var item = popup == null && name == "home" && Top != null ? new MenuItem { ItemId = Android.Resource.Id.Home }
                : (popup?.Menu ?? Top?.Menu)?.Items.FirstOrDefault(i => (popup != null || i.IsVisible) && IdName(new View(Top) { Id = i.ItemId }) == name)
                ?? throw new ArgumentException("no menu item " + name);
            Act(() =>
            {
                if (popup != null)
                {
                    Popup = null;
                    popup.Click(item);
                }
                else Top.SelectMenuItem(item);
            });
        }

        /// <summary>
        /// Presses a button of the dialog on top: "positive", "negative" or its text.
        /// </summary>
        public void Button(string which) { Act((TopDialog ?? throw new ArgumentException("no dialog on the screen")).Click(which)); }

        public void Back()
        {
            Act(() =>
            {
                if (Popup != null) Popup = null;
                else if (SearchOpen || suggestions != null)
                {
                    SearchOpen = false;
                    suggestions = null;
                }
                else if (waiting != null) Answer(null);
                else if (TopDialog != null)
                {
                    var dialog = TopDialog;
                    if (!dialog.Cancelable) return;
                    dialog.Fragment?.Cancel();
                    dialog.Dismiss();
                }
                else Top?.OnBackPressed();
            });
        }

        Type Searchable { get { return App.GetTypes().First(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(Intent.ActionSearch))); } }

        /// <summary>
        /// Sends what was typed in the search box to the searchable activity.
        /// </summary>
        public void Search(string query)
        {
            Act(() =>
            {
                SearchOpen = false;
                var intent = new Intent(Application, Searchable).SetAction(Intent.ActionSearch).PutExtra("query", query);
                StartActivity(intent, null, -1);
            });
        }

        /// <summary>
        /// Lists the suggestions for what is typed in the search box, or picks the one numbered.
        /// </summary>
        public void Suggest(string query, int? choice = null)
        {
            Act(() =>
            {
                var xml = Searchable.GetCustomAttribute<MetaDataAttribute>().Resource.Substring("@xml/".Length);
                var searchable = XDocument.Load(System.IO.Path.Combine(ResourceDir, "xml", xml + ".xml")).Root;
                var authority = (string)searchable.Attribute(XName.Get("searchSuggestAuthority", "http://schemas.android.com/apk/res/android"));
                var cursor = Query(Android.Net.Uri.Parse("content://" + authority + "/search_suggest_query"), null, " ?", new[] { query }, null);
                suggestions = new List<string[]>();
                while (cursor.MoveToNext()) suggestions.Add(new[] { cursor.GetString(cursor.GetColumnIndexOrThrow("suggest_text_1")), cursor.GetString(cursor.GetColumnIndexOrThrow("suggest_intent_extra_data")) });
            });
            if (choice == null) return;
            var picked = suggestions?.ElementAtOrDefault(choice.Value) ?? throw new ArgumentException("no suggestion " + choice);
            Act(() =>
            {
                SearchOpen = false;
                var intent = new Intent(Application, Searchable).SetAction(Intent.ActionView).PutExtra("intent_extra_data_key", picked[1]);
                StartActivity(intent, null, -1);
            });
        }

        public void LongPressMap(double latitude, double longitude)
        {
            var map = Roots.SelectMany(Walk).OfType<MapSurface>().First();
            Act(() => map.Map.LongPress(new LatLng(latitude, longitude)));
        }

        /// <summary>
        /// Sets a preference as adb would: a number, true or false, or else text.
        /// </summary>
        public void SetPreference(string key, string value)
        {
            object typed = value;
            if (!(Preferences[key] is string))
            {
                if (int.TryParse(value, out var number)) typed = number;
                else if (bool.TryParse(value, out var flag)) typed = flag;
            }
            Preferences[key] = typed;
        }

        string PathOf(Android.Net.Uri uri) { return uri.Scheme == "file" ? uri.Path : media[int.Parse(uri.Path.Split('/').Last())]; }

        /// <summary>
        /// Answers the other app the app is waiting for: the gallery picks the file, the camera
        /// takes it as the photo, the crop app crops the picture to a centred square; no file
        /// (or Back) cancels the gallery and the camera.
        /// </summary>
        public void Answer(string file)
        {
            var request = waiting ?? throw new InvalidOperationException("no app is waiting for an answer");
            waiting = null;
            Act(() =>
            {
                Intent data = null;
                var result = Result.Ok;
                var intent = request.Intent;
                if (file == null && intent.Action != "com.android.camera.action.CROP") result = Result.Canceled;
                else if (intent.Action == Intent.ActionPick)
                {
                    media.Add(System.IO.Path.GetFullPath(file));
                    data = new Intent().SetData(Android.Net.Uri.Parse("content://media/external/images/media/" + (media.Count - 1)));
                }
                else if (intent.Action == MediaStore.ActionImageCapture)
                {
                    var output = PathOf((Android.Net.Uri)intent.GetExtra(MediaStore.ExtraOutput));
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(output));
                    File.Copy(file, output, true);
                }
                else
                {
                    var picture = BitmapFactory.DecodeFile(PathOf(intent.Data));
                    int side = Math.Min(picture.Width, picture.Height), size = (int)intent.GetExtra("outputX");
                    var square = Bitmap.CreateBitmap(picture, (picture.Width - side) / 2, (picture.Height - side) / 2, side, side);
                    using (var stream = File.Create(PathOf((Android.Net.Uri)intent.GetExtra("output"))))
                        Bitmap.CreateScaledBitmap(square, size, size, true).Compress(Bitmap.CompressFormat.Jpeg, 90, stream);
                }
                Deliver(request.From, request.Code, result, data);
            });
        }

        // ---- the screen ----

        static string Describe(Intent intent)
        {
            var text = new StringBuilder(intent.Action);
            if (intent.Data != null) text.Append(" data=" + intent.Data);
            if (intent.Type != null) text.Append(" type=" + intent.Type);
            foreach (var extra in intent.Extras)
                text.Append(" " + extra.Key.Replace("android.intent.extra.", "") + "=" + (extra.Value is Intent inner ? "[" + Describe(inner) + "]" : "\"" + extra.Value + "\""));
            return text.ToString();
        }

        void Print(StringBuilder screen, View view, string indent, bool collapse = false)
        {
            if (view.Visibility != ViewStates.Visible) return;
            screen.AppendLine((indent + IdName(view) + " " + view.GetType().Name + (view.Tag?.GetType() == typeof(Java.Lang.Object) ? " #" + view.Tag : "") + " " + view.Describe()).TrimEnd());
            if (collapse || !(view is ViewGroup group)) return;
            var pager = view as ViewPager;
            foreach (var child in group.Children.ToList())
                Print(screen, child, indent + "  ", pager != null && child != pager.Shown.FirstOrDefault());
        }

        /// <summary>
        /// What the phone shows: the activity, its action bar, tabs and menu, the view tree, the
        /// dialog or popup on top, and the toasts and intents since the last look.
        /// </summary>
        public string Screen()
        {
            var screen = new StringBuilder();
            var top = Top;
            if (top == null) screen.AppendLine(ended ?? "(the app is not running)");
            else
            {
                screen.AppendLine("== " + top.GetType().Name);
                var bar = top.ActionBar;
                if (!bar.Hidden)
                {
                    if (bar.ShowTitle && bar.Title != null) screen.AppendLine("title: " + bar.Title);
                    if (bar.CustomView != null) Print(screen, bar.CustomView, "bar: ");
                    if (bar.Tabs.Count > 0) screen.AppendLine("tabs: " + string.Join(" | ", bar.Tabs.Select((t, i) => i == bar.SelectedNavigationIndex ? "[" + t.Text.Trim() + "]" : t.Text.Trim())));
                    var items = top.Menu.Items.Where(i => i.IsVisible).ToList();
                    if (items.Count > 0) screen.AppendLine("menu: " + string.Join(", ", items.Select(i => IdName(new View(top) { Id = i.ItemId }) + " \"" + i.Title + "\"" + (i.IsCheckable ? (i.IsChecked ? " [x]" : " [ ]") : ""))));
                }
                Print(screen, top.Content, "");
                foreach (var dialog in top.Dialogs)
                {
                    screen.AppendLine("-- dialog " + dialog.Describe());
                    Print(screen, dialog.Root, "  ");
                }
                if (Popup != null) screen.AppendLine("-- popup menu: " + string.Join(", ", Popup.Menu.Items.Select(i => IdName(new View(top) { Id = i.ItemId }) + " \"" + i.Title + "\"")));
                if (SearchOpen) screen.AppendLine("-- search box open");
                if (suggestions != null) screen.AppendLine("-- suggestions: " + string.Join(", ", suggestions.Select((s, i) => i + " \"" + s[0] + "\"")));
                if (waiting != null) screen.AppendLine("-- waiting for another app: " + Describe(waiting.Value.Intent));
            }
            foreach (var toast in Toasts.Skip(shownToasts)) screen.AppendLine("toast: " + toast);
            foreach (var intent in Intents.Skip(shownIntents)) screen.AppendLine("intent: " + intent);
            shownToasts = Toasts.Count;
            shownIntents = Intents.Count;
            return screen.ToString();
        }

        /// <summary>
        /// Runs one command line of the device's console and returns the screen after it.
        /// </summary>
        public string Run(string line)
        {
            var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string Arg(int i) { return words.Length > i ? words[i] : null; }
            string Rest() { return line.Trim().Split(' ', 2).Skip(1).FirstOrDefault() ?? ""; }
            switch (Arg(0))
            {
                case "launch": Launch(); break;
                case "tap": case "check": Tap(Rest()); break;
                case "longtap": LongTap(Rest()); break;
                case "type": Type(Arg(1), Arg(2) ?? ""); break;
                case "select": Select(Arg(1), int.Parse(Arg(2))); break;
                case "set": SetNumber(Arg(1), int.Parse(Arg(2))); break;
                case "row": Row(Arg(1), int.Parse(Arg(2))); break;
                case "longrow": Row(Arg(1), int.Parse(Arg(2)), true); break;
                case "swipe": Swipe(Arg(1), int.Parse(Arg(2))); break;
                case "tab": Tab(int.Parse(Arg(1))); break;
                case "menu": Menu(Rest()); break;
                case "button": Button(Rest()); break;
                case "back": Back(); break;
                case "search": Search(Rest()); break;
                case "suggest":
                    var text = Rest();
                    int space = text.LastIndexOf(' ');
                    if (space > 0 && int.TryParse(text.Substring(space + 1), out var choice)) Suggest(text.Substring(0, space), choice);
                    else Suggest(text);
                    break;
                case "answer": Answer(Arg(1)); break;
                case "map": LongPressMap(double.Parse(Arg(1), System.Globalization.CultureInfo.InvariantCulture), double.Parse(Arg(2), System.Globalization.CultureInfo.InvariantCulture)); break;
                case "net": Network = Arg(1) != "off"; break;
                case "pref": SetPreference(Arg(1), Arg(2) ?? ""); break;
                case "screen": break;
                default: throw new ArgumentException("unknown command " + Arg(0));
            }
            return Screen();
        }
    }
}
