using System;
using System.IO;
using System.Collections.Generic;
using Drevo.Contracts;
using Drevo.Managers;

namespace Drevo
{
	public class PhotoRepository
	{

		DrevoDatabase db;
		protected static string dbLocation;
		protected static PhotoRepository me;
		static PhotoRepository()
		{
			me = new PhotoRepository();
		}

		protected PhotoRepository()
		{
			dbLocation = DatabaseFilePath;
            db = new DrevoDatabase(dbLocation);
		}

        public static string DatabaseFilePath
		{
			get
			{
				var sqliteFilename = "DrevoDB.db3";
				// Environment.GetFolderPath gives us a standard place to keep
				//  your app's files that only your app can access.
				var personalPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
				// Now we create a standard .NET string - the full filename to your database.
				var path = Path.Combine(personalPath, sqliteFilename);
				return path;
			}
		}
        public static Photo GetPhoto(int id)
        {
            return me.db.GetItem<Photo>(id);
        }

        public static IEnumerable<Photo> GetPhotos()
        {
            return me.db.GetItems<Photo>();
        }
        public static IEnumerable<Photo> GetPhotos(int person_id)
        {
            List<Filter> filters = new List<Filter>
				{
					new Filter {
						PropertyName = "person_id",
						Operation = Filter.Op.Equals,
						Value = person_id
					},

                };
            return me.db.GetItems<Photo>(filters);
        }
        public static int SavePhoto(Photo item)
        {
            return me.db.SavePhotoItem<Photo>(item);
        }

        public static int DeletePhoto(int id)
        {
            return me.db.DeleteItem<Photo>(id);
        }

        public static int DeletePhoto(Photo item)
        {
            return me.db.DeleteItem<Photo>(item);
        }
    }
}
