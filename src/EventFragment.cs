/*
 * Shows one event of a person in a fragment. The event ID travels in the fragment's argument
 * bundle and is loaded in OnCreate. OnCreateView then binds the text views and loads the person's
 * full event list, so FillData can show the event's fields and its position in that list.
 * UpdateData re-reads the current event by ID and refreshes the views. Both UpdateData and
 * FillData depend on OnCreateView having run, since the views and the list are set there.
 */
using System;
using System.Collections.Generic;

using Android.OS;
using Android.Support.V4.App;

using Android.Views;
using Android.Widget;

using Drevo.Managers;

namespace Drevo
{
	public class EventFragment : Android.Support.V4.App.Fragment
	{
		private TextView opEvTitle;
		private TextView opEvText;
		private TextView opEvDates;
		private TextView opEvPlace;
		private Event curEvent;
		private TextView counter;
		private List<Event> events;

		public static EventFragment newInstance(Event ev)
		{
			var fragment = new EventFragment ();
			fragment.Arguments = new Bundle ();
			// Only the ID is stored, so the event is read again through EventManager in OnCreate,
			// including when the fragment is recreated from its arguments.
			fragment.Arguments.PutInt ("eventID", ev.ID);
  
			return fragment;
		}

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			curEvent = EventManager.GetEvent (Arguments.GetInt ("eventID"));
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView (inflater, container, savedInstanceState);

			var view = inflater.Inflate(Resource.Layout.OnePersonEventFragment, container, false);

			counter = view.FindViewById<TextView> (Resource.Id.counter);
			opEvText = view.FindViewById<TextView> (Resource.Id.opEvText);
			opEvDates = view.FindViewById<TextView> (Resource.Id.opEvDates);
			opEvTitle = view.FindViewById<TextView> (Resource.Id.opEvTitle);
			opEvPlace = view.FindViewById<TextView> (Resource.Id.opEvPlace);

			// The list is loaded once per view creation, and UpdateData refreshes curEvent but not
			// this list, so the counter's total stays as loaded here.
			events = EventManager.GetEvents (curEvent.Person_id);

			FillData ();

			return view;
		}

		public void UpdateData () {
			curEvent = EventManager.GetEvent (curEvent.ID);

			FillData ();
		}

		private int EventToId(Event ev) {
			return ev.ID;
		}

		public void FillData() {
			opEvDates.Text = String.Format("{0}", EventHelper.FormatDates (curEvent, Resources.Configuration.Locale.Language));
			opEvText.Text = curEvent.Text;
			opEvTitle.Text = curEvent.Title;
			opEvPlace.Text = curEvent.Place;

			// The position is the 1-based index of curEvent.ID among the list's IDs: for IDs 7, 9,
			// 12 and a current ID of 9 it shows 2, then the "of" string, then 3. If the ID is
			// absent, IndexOf gives -1 and the position shows 0.
			counter.Text = String.Format ("{0} {1} {2}", events.ConvertAll<int> (EventToId).IndexOf (curEvent.ID) + 1, 
				Activity.Resources.GetString (Resource.String.of), 
				events.Count);
		}
	}
}
