/*
 * Lists one person's events in a two-line list, with a greyed placeholder row when there are none.
 * OnCreateView loads the events into items through CreateNullItemEvent and binds an EventsAdapter
 * to that list. Tapping a real row starts OperateEvent with the row's position. OnResume reloads
 * the events each time, and when the "refresh_events" preference equals 1 it binds a new adapter
 * and resets the flag.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using System.Collections.Generic;
using Android.Graphics;
using Android.Preferences;
using Android.Support.V4.View;

namespace Drevo
{
	public class TabEventFragment : Android.Support.V4.App.Fragment
	{
		/// <summary>
		/// Turns Event objects into rows; the indexer returns only the title, and the item id is
		/// simply the row position.
		/// </summary>
		public class EventsAdapter : BaseAdapter<string>
		{
			List<Event> items;
			Activity context;

			public EventsAdapter(Activity context, List<Event> items)
				: base()
			{
				this.context = context;
				this.items = items;
			}

			public override long GetItemId(int position)
			{
				return position;
			}

			public override string this[int position]
			{
				get { return items[position].Title; }
			}

			public override int Count
			{
				get { return items.Count; }
			}

			public override View GetView(int position, View convertView, ViewGroup parent)
			{
				Event item = items[position];

				// Reuses the recycled row when the list supplies one, and inflates the platform
				// two-line layout only when it does not.
				View view = convertView; 
				if (view == null)
				{
					// no view to re-use, create new
					view = context.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem2, null);
				}

				TextView text1 = view.FindViewById<TextView>(Android.Resource.Id.Text1);
				TextView text2 = view.FindViewById<TextView>(Android.Resource.Id.Text2);
							
				text1.Text = item.Title;
				text1.TextSize = 18;
				// The second line shows the event's dates, formatted for the device's language
				// code, for example "en".
				text2.Text = EventHelper.FormatDates(item, context.Resources.Configuration.Locale.Language);

				text1.SetTextColor(Android.Graphics.Color.Black);
				text2.SetTextColor(Android.Graphics.Color.Gray);
				text2.SetFadingEdgeLength(4);

				text1.SetMaxLines(1);
				text2.SetMaxLines(1);

				// The placeholder row, recognised by ID 0, gets a grey title and is marked
				// non-clickable.
				if (item.ID == 0) // Add event
				{
					view.Clickable = false;
					text1.SetTextColor(Android.Graphics.Color.Gray);
				}

				return view;
			}
		}

		/// <summary>
		/// Returning false leaves the touch unconsumed, so the list still scrolls and raises item
		/// clicks.
		/// </summary>
		public class MyTouchListener : Java.Lang.Object, View.IOnTouchListener
		{
			public bool OnTouch(View v, MotionEvent e)
			{
				return false;
			}
		}

		Person person;
		int genderTag;

		ListView eventsList;

		/// <summary>
		/// The adapter keeps the list it was given, so assigning a new list here changes the
		/// display only after a new adapter is bound.
		/// </summary>
		List<Event> items; // data source of the List

		/// <summary>
		/// Sets fields directly; a fragment that the system recreates takes the person of its
		/// PersonDetailsScreen when its view is created, because loading events reads person.ID.
		/// </summary>
		public static TabEventFragment newInstance (Person person, int isMe)
		{
			return new TabEventFragment {person = person, genderTag = isMe};
		}

		/** Creating Fragment. Analog of onCreate() in Activity*/
		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
		}



		/** Inflating fragment view with XML. And return inflating view from onCreateView. */

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView (inflater, container, savedInstanceState);
			if (person == null)
				person = ((PersonDetailsScreen)Activity).person;

			View view = inflater.Inflate(Resource.Layout.frgmnt_list, container, false);

			CreateNullItemEvent ();

			eventsList = view.FindViewById<ListView>(Resource.Id.listViewItems);
			eventsList.Adapter = new EventsAdapter(this.Activity, items);
			eventsList.FastScrollEnabled = true;

			// Only rows with a real ID open the editor, so tapping the placeholder does nothing.
			eventsList.ItemClick += (object sender, Android.Widget.AdapterView.ItemClickEventArgs e) => {
				// Open selected event
				if (items[e.Position].ID != 0) // was clicked not the "Add event" item
					OpenEvent (e.Position); 
			};

			eventsList.SetOnTouchListener (new MyTouchListener());

			return view;
		}

		/// <summary>
		/// Fetches the person's events again and binds a fresh adapter. An empty result leaves
		/// items unchanged, so a placeholder built just before stays on screen.
		/// </summary>
		public void ReloadEvents()
		{
			List<Event> events = Managers.EventManager.GetEvents (person.ID);

			if (events.Count != 0) {
				items = events;
			}

			eventsList.Adapter = new EventsAdapter(this.Activity, items);
		}

		/// <summary>
		/// Afterwards items is never empty: it holds either the stored events or a single
		/// placeholder with ID 0.
		/// </summary>
		void CreateNullItemEvent ()
		{
			// add "Add event" item when there are no events
			items = Managers.EventManager.GetEvents (person.ID);

			if (items.Count == 0) {	
				Event e = new Event { ID = 0, Title = GetString (Resource.String.Add_event), Person_id = person.ID};
				items.Add (e);
			}
		}

		void OpenEvent (int pos)
		{
			Intent intent = new Intent (Activity, typeof(OperateEvent));

			intent.PutExtra ("person_id", person.ID);
			intent.PutExtra ("position", pos); // event position, needed to start OperateEvent in edit mode
			// The subtitle is copied from the details screen's action bar, so the editor shows the
			// same subtitle.
			intent.PutExtra("subtitle", PersonDetailsScreen.pds.ABSubtitle.Text);

			StartActivity (intent);
		}

		/** Fragment fullly visible, can be refreshed by changes in view */
		public override void OnResume ()
		{
			base.OnResume ();

			CreateNullItemEvent ();

			// The flag reads 0 when it was never written; it is reset to 0 after a rebind, so
			// later resumes skip the reload.
			int refresh = PreferenceManager.GetDefaultSharedPreferences (Activity).GetInt ("refresh_events", 0);
			if (refresh == 1)
			{
				ReloadEvents ();
				PreferenceManager.GetDefaultSharedPreferences (Activity).Edit ().PutInt ("refresh_events", 0).Apply ();
			}
		}
	}
}
