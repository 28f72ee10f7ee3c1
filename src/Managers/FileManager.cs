using System;
using System.IO;
using System.Linq;

namespace Drevo.Managers
{
	/// <summary>
	/// The app's folder on external storage: a picture folder per person, and the backups.
	/// </summary>
	public static class FileManager
	{
		/// <summary>
		/// The picture CopyNewPic copies, and the path of the copy it made.
		/// </summary>
		public static string filePath;
		public static string newPicPath;

		static Random random = new Random();

		public static string DrevoStorage
		{
			get { return Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + "/Drevo/"; }
		}

		public static string DrevoPicStorage
		{
			get
			{
				string dir = DrevoStorage + "Pictures/";
				CheckPathExists(dir);
				return dir;
			}
		}

		public static string DrevoDatabaseBackup
		{
			get { return DrevoStorage + "DrevoDB.db3.backup"; }
		}

		public static string GenRandom(int length)
		{
			const string chars = "abcdefghijklmnopqrstuvwxyz0123456789";
			return new string(Enumerable.Range(0, length).Select(i => chars[random.Next(chars.Length)]).ToArray());
		}

		public static void CheckPathExists(string path)
		{
			Directory.CreateDirectory(path);
		}

		public static void CopyNewPic(int imageID)
		{
			string dir = DrevoPicStorage + imageID;
			CheckPathExists(dir);
			newPicPath = dir + "/" + GenRandom(8) + ".jpg";
			File.Copy(filePath, newPicPath);
		}

		public static void DeletePic(string path)
		{
			File.Delete(path);
		}

		public static void DeletePicRepo(int imageID)
		{
			string dir = DrevoPicStorage + imageID;
			if (Directory.Exists(dir))
			{
				Directory.Delete(dir, true);
			}
		}
	}
}
