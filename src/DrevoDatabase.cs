using System.Collections.Generic;
using System.Linq;
using SQLite;
using Drevo.Contracts;

namespace Drevo
{
	/// <summary>
	/// The app's SQLite database: persons, their events and their photos.
	/// </summary>
	public class DrevoDatabase : SQLiteConnection
	{
		public DrevoDatabase(string path) : base(path)
		{
			CreateTable<Person>();
			CreateTable<Event>();
			CreateTable<Photo>();
		}

		public T GetItem<T>(int id) where T : new()
		{
			return Find<T>(id);
		}

		public IEnumerable<T> GetItems<T>() where T : new()
		{
			return Table<T>().ToList();
		}

		public IEnumerable<T> GetItems<T>(IList<Filter> filters) where T : new()
		{
			return Table<T>().Where(ExpressionBuilder.GetExpression<T>(filters)).ToList();
		}

		public int SaveEventItem<T>(T item) where T : EventEntityBase
		{
			return item.ID != 0 ? Update(item) : Insert(item);
		}

		public int SavePhotoItem<T>(T item) where T : PhotoEntityBase
		{
			return item.ID != 0 ? Update(item) : Insert(item);
		}

		/// <summary>
		/// A person is saved under its code: a new one takes imageID as its ID.
		/// </summary>
		public int SavePersonItem(Person item)
		{
			if (item.ID == 0)
			{
				item.ID = item.imageID;
			}
			return InsertOrReplace(item);
		}

		public int UpdateItem<T>(T item)
		{
			return Update(item);
		}

		public int DeleteItem<T>(int id)
		{
			return Delete<T>(id);
		}

		public int DeleteItem<T>(T item)
		{
			return Delete(item);
		}
	}
}
