using System.Collections.Generic;

namespace Drevo
{
    public class PersonRepository
    {
        DrevoDatabase db;

        protected static string dbLocation;
        protected static PersonRepository me;

        static PersonRepository()
        {
            me = new PersonRepository();
        }

        protected PersonRepository()
        {
            dbLocation = EventRepository.DatabaseFilePath;
            db = new DrevoDatabase(dbLocation);
        }

        public static Person GetPerson(int id)
        {
            return me.db.GetItem<Person>(id);
        }

        public static IEnumerable<Person> GetPersons()
        {
            return me.db.GetItems<Person>();
        }

        public static IEnumerable<Person> GetPersons(List<Filter> filters)
        {
            return me.db.GetItems<Person>(filters);
        }

        public static int SavePerson(Person item)
        {
            return me.db.SavePersonItem(item);
        }

        public static int DeletePerson(Person item)
        {
            return me.db.DeleteItem<Person>(item);
        }
    }
}
