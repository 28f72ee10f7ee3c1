/*
 * Settings screen for the interface language and for backing up or restoring the user's data. The
 * spinner stores a language code in shared preferences, and the save button applies it by updating
 * the resource configuration and recreating the activity. Backup zips the picture folder and
 * copies the database file; restore unpacks that zip into a cleared picture folder and copies the
 * saved database back. Both run in the BackupRestore task, which keeps touches blocked until it
 * finishes and ends the process after a restore.
 */
using System;
using Android.App;
using Android.Content;
using Android.Preferences;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Runtime;
using Android.Content.PM;
using System.IO;
using Android.Graphics;
using Android.Graphics.Drawables;
using System.IO.Compression;
using System.Linq;

using Drevo.Contracts;
using Drevo.Managers;

using Java.Nio.Channels;
using Java.IO;
using Java.Util;

namespace Drevo
{
    [Activity (Label = "Config", ScreenOrientation = ScreenOrientation.Portrait)]			
    public class Config : Activity
    {
		private const string photosBackup = "photosBackup.zip";

		private Spinner langList;
		private Button backup;
		private Button restore;
		public RelativeLayout loadingPanel;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			RequestWindowFeature(WindowFeatures.ActionBar);
            var ab = ActionBar;
            ab.SetTitle(Resource.String.menuConfig);
			ab.NavigationMode = ActionBarNavigationMode.Standard;
			ab.SetStackedBackgroundDrawable(new ColorDrawable(Color.Argb(0, 0, 0, 0)));
			ab.DisplayOptions = ActionBarDisplayOptions.HomeAsUp | ActionBarDisplayOptions.ShowTitle;
            ab.SetHomeButtonEnabled(true);
            ab.SetDisplayShowHomeEnabled(true);
            ab.SetDisplayHomeAsUpEnabled(true);
            ab.SetDisplayShowTitleEnabled(true);
			AndroidViewsHelper.FormatBackABButton(this);
			ab.SetDisplayShowCustomEnabled(false);

			SetContentView (Resource.Layout.Config);
			backup = FindViewById<Button> (Resource.Id.buttonBackup);
			restore = FindViewById<Button> (Resource.Id.buttonRestore);
			langList = FindViewById<Spinner> (Resource.Id.langList);

			// spinner adapter
			var adapter = ArrayAdapter.CreateFromResource(this, Resource.Array.LangArray, Android.Resource.Layout.SimpleSpinnerDropDownItem);
			// Spinner positions must line up with availableLangs, since both the initial selection
			// and the selection handler index that array.
			adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
			langList.Adapter = adapter;
			SetCurrentSpinnerPosition();

			loadingPanel = FindViewById<RelativeLayout>(Resource.Id.loadingPanel);

			FindViewById(Resource.Id.buttonSaveConfig).Click += delegate {
				SetLocale();
			};

			langList.ItemSelected += langList_ItemSelected;

			backup.Click += (sender, e) => { 
				var dial = new AlertDialog.Builder(this);
				dial.SetMessage(GetString(Resource.String.backupCaption));
				dial.SetCancelable(false);
				dial.SetPositiveButton(GetString(Resource.String.yesBtn), delegate {
					// Touches are turned off before the task starts and back on in OnPostExecute,
					// so a second backup or restore cannot be started while one runs.
					enableTouches = false;
					new BackupRestore("backup", this).Execute();
				});
				dial.SetNegativeButton(GetString(Resource.String.noBtn), delegate {

				});
				dial.Show();
			};

			restore.Click += (sender, e) => {
				var dial = new AlertDialog.Builder(this);
				dial.SetMessage(GetString(Resource.String.restoreCaption));
				dial.SetCancelable(false);
				dial.SetPositiveButton(GetString(Resource.String.yesBtn), delegate {
					enableTouches = false;
					new BackupRestore("restore", this).Execute();
				});
				dial.SetNegativeButton(GetString(Resource.String.noBtn), delegate {
					dial.Dispose();
				});
				dial.Show();
			};
		}

		public Person Me
		{
			get
			{
				return PersonManager.GetPerson(1);
			}
		}

		public void SetLocale()
		{
			string sel = PreferenceManager.GetDefaultSharedPreferences(this).GetString("key_language", "");
			var dm = Resources.DisplayMetrics;
			var config = Resources.Configuration;
			// An empty stored code falls back to the device locale; any other value is used as a
			// language code.
			if (sel.Length == 0)
			{
				config.Locale = Locale.Default;
			}
			else
			{
				config.Locale = new Java.Util.Locale(sel);
			}
			Resources.UpdateConfiguration(config, dm);
			this.Recreate();
			PreferenceManager.GetDefaultSharedPreferences(this).Edit().PutInt("refresh_home", 1).Apply();
		}
			
		public bool RestoreDB()
		{
			try
			{
				// Restoring photos
				using (ZipArchive archive = ZipFile.OpenRead(FileManager.DrevoStorage + photosBackup))
				{
					// The archive is open: if storage Dir exists, reset it
					if (Directory.Exists(FileManager.DrevoPicStorage))
					{
						// The archive is opened before this delete, so a missing or unreadable
						// backup fails before the current pictures are removed.
						Directory.Delete(FileManager.DrevoPicStorage, true);
					}

					foreach (ZipArchiveEntry entry in archive.Entries)
					{
						// Entries that resolve outside the storage folder come back null and are
						// skipped; a name ending in "/" is a folder, and a file that fails to
						// extract is passed over without failing the restore.
						var target = ResolveInStorage(entry.FullName);
						if (target == null)
						{
							continue;
						}

						if (entry.FullName.EndsWith("/"))
						{
							Directory.CreateDirectory(target);
						}
						else
						{
							try
							{
								Directory.CreateDirectory(Path.GetDirectoryName(target));
								entry.ExtractToFile(target);
							}
							catch
							{

							}
						}
					}
				}
				// Restoring DB
				var dst = new Java.IO.File(PhotoRepository.DatabaseFilePath);
				// The database is copied only after the pictures, so a failure here returns false
				// with the pictures already replaced; the whole backup file is written over the
				// live database path.
				var src = new Java.IO.File(FileManager.DrevoDatabaseBackup);
				var inChannel = new FileInputStream(src).Channel;
				var outChannel = new FileOutputStream(dst).Channel;
				outChannel.TransferFrom(inChannel, 0L, inChannel.Size());
				inChannel.Close();
				outChannel.Close();

				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Resolves an entry name to a full path and returns it only if it lies under the storage
		/// folder. The base gets a trailing separator so a sibling folder sharing the prefix, such
		/// as /a/bc beside /a/b, fails the ordinal StartsWith check.
		/// </summary>
		private static string ResolveInStorage(string entryName)
		{
			var storage = FileManager.DrevoStorage;
			var baseDir = Path.GetFullPath(string.IsNullOrEmpty(storage) ? "." : storage);
			if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				baseDir += Path.DirectorySeparatorChar;
			}
			var target = Path.GetFullPath(Path.Combine(baseDir, storage + entryName == storage ? "" : (string.IsNullOrEmpty(storage) ? entryName : Path.GetFullPath(storage + entryName))));
			return target.StartsWith(baseDir, StringComparison.Ordinal) ? target : null;
		}

		public bool ExportDB()
		{
			// If backup file exists, reset it
			if (System.IO.File.Exists(FileManager.DrevoStorage + photosBackup))
			{
				System.IO.File.Delete(FileManager.DrevoStorage + photosBackup);
			}

			FileChannel inChannel = null, outChannel = null;
			// With includeBaseDirectory set, entries are stored under the picture folder's own
			// name. The channels are closed in the catch as well when opening or copying fails.
			try
			{
				// Pack photos
				ZipFile.CreateFromDirectory(FileManager.DrevoPicStorage, FileManager.DrevoStorage + photosBackup, CompressionLevel.Fastest, true);

				// Copy DB
				var src = new Java.IO.File(PhotoRepository.DatabaseFilePath);
				var dst = new Java.IO.File(FileManager.DrevoDatabaseBackup);
				inChannel = new FileInputStream(src).Channel;
				outChannel = new FileOutputStream(dst).Channel;
				outChannel.TransferFrom(inChannel, 0L, inChannel.Size());
				inChannel.Close();
				outChannel.Close();

				return true;
			}
			catch (Exception)
			{
				inChannel?.Close();
				outChannel?.Close();
				return false;
			}
		}

		void SetCurrentSpinnerPosition()
		{
			string sel = PreferenceManager.GetDefaultSharedPreferences(this).GetString("key_language", "");
			var list = availableLangs.ToList();
			// The stored code is mapped back to its spinner position through availableLangs.
			langList.SetSelection(list.IndexOf(sel));
		}

		private void langList_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			// Only stores the choice; it takes effect when the save button calls SetLocale.
			var sel = availableLangs[e.Position];
			PreferenceManager.GetDefaultSharedPreferences(this).Edit().PutString("key_language", sel).Apply();
		}

		public override void OnBackPressed()
		{
			Finish();
		}

		private bool enableTouches = true;

		/// <summary>
		/// While a backup or restore runs, every touch is dropped by returning false instead of
		/// being dispatched.
		/// </summary>
		public override bool DispatchTouchEvent(MotionEvent ev)
		{
			if (enableTouches)
			{
				return base.DispatchTouchEvent(ev);
			}
			else
			{
				return enableTouches;
			}
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Android.Resource.Id.Home:
					Finish();
					return true;
			}

			return base.OnOptionsItemSelected(item);
		}

		private string[] availableLangs = new string[] {"", "ru", "en"};

		/// <summary>
		/// Runs ExportDB or RestoreDB off the UI thread; the outcome is kept in succeeded, and the
		/// returned object is never read.
		/// </summary>
		public class BackupRestore : AsyncTask
		{
			private Config acc;

			private string action;
			private bool succeeded;

			public BackupRestore(string action, Config acc)
			{
				this.acc = acc;
				this.action = action;
			}

			protected override void OnPreExecute()
			{
				acc.loadingPanel.Visibility = ViewStates.Visible;
			}

			protected override void OnPostExecute(Java.Lang.Object result)
			{
				base.OnPostExecute(result);

				acc.loadingPanel.Visibility = ViewStates.Gone;
				if (succeeded)
				{
					Toast.MakeText(acc.BaseContext, acc.Resources.GetString(Resource.String.MessageOperWasSuccessfull), ToastLength.Long).Show();
				}
				else
				{
					Toast.MakeText(acc.BaseContext, acc.Resources.GetString(Resource.String.MessageOperWasntSuccessfull), ToastLength.Long).Show();
				}
				acc.enableTouches = true;
				if (action == "restore")
				{
					// The process is ended after any restore, successful or not, right after the
					// toast is queued.
					Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
				}
			}

			protected override Java.Lang.Object DoInBackground (params Java.Lang.Object[] @params)
			{
				if (action == "backup")
				{
					succeeded = acc.ExportDB();
				}
				else if (action == "restore")
				{
					succeeded = acc.RestoreDB();
				}
				return true;
			}
		}
    }
}
