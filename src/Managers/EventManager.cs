using System.Collections.Generic;

namespace Drevo.Managers
{
	public static class EventManager
	{
		public static Event GetEvent(int id)
		{
			return EventRepository.GetEvent(id);
		}

		public static List<Event> GetEvents(int person_id)
		{
			return new List<Event>(EventRepository.GetEvents(person_id));
		}

		public static int SaveEvent(Event item)
		{
			return EventRepository.SaveEvent(item);
		}

		public static int UpdateEvent(Event item)
		{
			return EventRepository.UpdateEvent(item);
		}

		public static int DeleteEvent(Event item)
		{
			return EventRepository.DeleteEvent(item);
		}
	}
}
