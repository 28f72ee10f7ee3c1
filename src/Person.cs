using System;
using SQLite;

namespace Drevo
{
	/// <summary>
	/// A relative. ID is the relative's code (1 the user, 21 the father...), taken from imageID
	/// when the person is first saved, so 0 means not saved yet.
	/// </summary>
	public class Person
	{
		public Person()
		{
			BirthDateMask = 4;
			DeathDateMask = 4;
		}

		[PrimaryKey]
		public int ID { get; set; }
		public int imageID { get; set; }
		public int PicId { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string SecondName { get; set; }
		public DateTime BirthDate { get; set; }
		public int BirthDateMask { get; set; }
		public DateTime DeathDate { get; set; }
		public int DeathDateMask { get; set; }
		public string BirthPlace { get; set; }
		public int Gender { get; set; }
		public bool Alive { get; set; }
		public bool NoEditProfile { get; set; }
		public int IAmGeshwisterOfId { get; set; }
	}
}
