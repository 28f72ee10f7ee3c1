using System.Collections.Generic;

namespace Drevo.Managers
{
	public static class PersonManager
	{
		public static Person GetPerson(int id)
		{
			return PersonRepository.GetPerson(id);
		}

		public static IList<Person> GetPersons()
		{
			return new List<Person>(PersonRepository.GetPersons());
		}

		/// <summary>
		/// The user's children: codes 100 to 110.
		/// </summary>
		public static IList<Person> GetChildren()
		{
			return new List<Person>(PersonRepository.GetPersons(new List<Filter> {
				new Filter { PropertyName = "ID", Operation = Filter.Op.GreaterThanOrEqual, Value = 100 },
				new Filter { PropertyName = "ID", Operation = Filter.Op.LessThanOrEqual, Value = 110 }
			}));
		}

		/// <summary>
		/// The brothers and sisters of the relative with the given code.
		/// </summary>
		public static IList<Person> GetGeshwisters(int id)
		{
			return new List<Person>(PersonRepository.GetPersons(new List<Filter> {
				new Filter { PropertyName = "IAmGeshwisterOfId", Operation = Filter.Op.Equals, Value = id }
			}));
		}

		public static int SavePerson(Person item)
		{
			return PersonRepository.SavePerson(item);
		}

		public static int DeletePerson(Person item)
		{
			return PersonRepository.DeletePerson(item);
		}
	}
}
