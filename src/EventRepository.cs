/*
 * Gives static access to Event rows in the app's SQLite file through one shared DrevoDatabase,
 * created when the class is first used. Each method forwards to that database; when events for one
 * person are requested, a person_id filter is added first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using Android.Util;

namespace Drevo
{
    public class EventRepository 
    {
        DrevoDatabase db;

        protected static string dbLocation;
        protected static EventRepository me;

        /// <summary>
        /// The static constructor builds the single instance before any static member runs, so
        /// every call shares one DrevoDatabase.
        /// </summary>
        static EventRepository()
        {
            me = new EventRepository();
        }

        protected EventRepository()
        {
            // set the db location
            dbLocation = DatabaseFilePath; 

            // instantiate the database   
            db = new DrevoDatabase(dbLocation);
        }

        /// <summary>
        /// Recomputed on each read as the Personal special folder joined with the fixed file name
        /// DrevoDB.db3.
        /// </summary>
        public static string DatabaseFilePath
        {
            get
            {
                var sqliteFilename = "DrevoDB.db3";

                string docFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                return Path.Combine(docFolder, sqliteFilename);
            }
        }

        public static Event GetEvent(int id)
        {
            return me.db.GetItem<Event>(id);
        }

        public static IEnumerable<Event> GetEvents()
        {
            return me.db.GetItems<Event>();
        }

        public static IEnumerable<Event> GetEvents(int person_id)
        {

            List<Filter> filters = new List<Filter>();
            // One equality filter on person_id, so the result holds every event of that person and
            // nothing else.
            filters.Add(new Filter { PropertyName = "person_id", Operation = Filter.Op.Equals, Value = person_id });
            return me.db.GetItems<Event>(filters);
        }

        public static int SaveEvent(Event item)
        {
            return me.db.SaveEventItem<Event>(item);
        }

        public static int DeleteEvent(int id)
        {
            return me.db.DeleteItem<Event>(id);
        }

        public static int DeleteEvent(Event item)
        {
            return me.db.DeleteItem<Event>(item);
        }

        public static int UpdateEvent(Event item)
        {
            return me.db.UpdateItem<Event>(item);
        }
    }
}
