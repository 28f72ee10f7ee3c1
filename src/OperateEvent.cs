/*
 * Hosts a swipeable pager of one person's events plus action bar commands for the event in view.
 * OnCreate reads the person id, start position, subtitle and parent tag from the Intent, loads the
 * events through a stored query delegate and opens the pager at that position; curEvent then
 * follows page changes. Edit opens EventDialogFragment with an empty tag, so the dialog calls back
 * RefreshFields. Share builds plain text from the current page's event, and delete asks for
 * confirmation first. Both refresh and delete set the shared preference refresh_events to 1.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Preferences;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.App;
using Android.Support.V4.View;

using Drevo.Managers;

using System;


namespace Drevo
{
    /// <summary>
    /// Operate page of event
    /// </summary>
    [Activity(Label = "@string/OperateEventScreen", ScreenOrientation = ScreenOrientation.Portrait)]
    public class OperateEvent : FragmentActivity
    {
        /// <summary>
        /// Event of the page in view. It is set from Position in OnCreate, updated on each page
        /// selection, and used by edit and delete.
        /// </summary>
        private Event curEvent;
        private ViewPager mViewPager;
        private Person person;
        public string parFragTag;

        /// <summary>
        /// Runs the events query for PersonId; EventShareText calls it again, so shared text
        /// reflects the stored data at tap time.
        /// </summary>
        private Func<List<Event>> getEvents;

        /// <summary>
        /// При создании операции с событием (Редактирование, добавление)
        /// </summary>
        /// <param name="bundle"></param>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Loaded before the action bar is built, because SetActionBarTitle and EventShareText
            // read it.
            person = CurrentPerson;

            ActionBar actionBar = ActionBar;

            actionBar.SetBackgroundDrawable(new ColorDrawable(this.Resources.GetColor(Resource.Color.actionBarColor)));
            actionBar.DisplayOptions = ActionBarDisplayOptions.ShowCustom | ActionBarDisplayOptions.ShowHome;
            actionBar.SetHomeButtonEnabled(true);
            ActionBar.SetDisplayShowHomeEnabled(true);
            actionBar.SetDisplayHomeAsUpEnabled(true);
            actionBar.SetDisplayShowTitleEnabled(false);
            AndroidViewsHelper.FormatBackABButton(this);

            actionBar.SetDisplayShowCustomEnabled(true);
            actionBar.SetCustomView(Resource.Layout.actionbar_view);

            // Looked up after SetCustomView and before SetContentView, so these views come from
            // the custom action bar layout.
            var titleView = FindViewById<TextView>(Android.Resource.Id.Title);
            var subtitleView = FindViewById<TextView>(Android.Resource.Id.Text1);

            subtitleView.SetText(Subtitle, TextView.BufferType.Normal);
            ActivityHelper.SetActionBarTitle(titleView, person, Resources.Configuration.Locale.Language);
            AndroidViewsHelper.FormatABTitle(this, titleView);
            AndroidViewsHelper.FormatABTitle(this, subtitleView);

            parFragTag = Intent.GetStringExtra("parFragTag");

            getEvents = (() => EventManager.GetEvents(PersonId));
            var events = getEvents();
            // Position indexes the list returned for PersonId, so the caller's position must match
            // that same ordering; position 2 opens the third event.
            curEvent = events[Position];

            SetContentView(Resource.Layout.events_viewpager);

            mViewPager = FindViewById<ViewPager>(Resource.Id.pager);
            mViewPager.Adapter = new EventsPagerAdapter(SupportFragmentManager, events.ToArray());
            // Passing false jumps to the start page without a scroll animation.
            mViewPager.SetCurrentItem(Position, false);

            // обработка смены страниц со свайпом
            mViewPager.PageSelected += (sender, e) =>
            {
                int idx = mViewPager.CurrentItem;
                if (idx >= 0 && idx <= events.Count)
                {
                    curEvent = events[idx];
                }
            };
        }
        
        private Person CurrentPerson
        {
            get
            { 
                return PersonManager.GetPerson(PersonId);
            }
        }

        private int Position
        {
            get
            {
                // A missing extra yields 0, which opens the first event.
                return Intent.GetIntExtra("position", 0);
            }
        }

        private int PersonId
        {
            get
            {
                return Intent.GetIntExtra("person_id", 0);
            }
        }

        public void RefreshFields()
        {
            // FragmentPagerAdapter tags its pages as android:switcher:<pager id>:<position>, so
            // this finds the visible page's fragment and reloads it after the dialog saved.
            EventFragment evFragm = (EventFragment)SupportFragmentManager.FindFragmentByTag("android:switcher:" + Resource.Id.pager + ":" + mViewPager.CurrentItem);
            evFragm.UpdateData();
            // Marks events as changed in the default shared preferences.
            PreferenceManager.GetDefaultSharedPreferences(this).Edit().PutInt("refresh_events", 1).Apply();
        }

        /// <summary>
        /// Subtitle for this screen
        /// </summary>
        private string Subtitle
        {
            get
            { 
                return Intent.GetStringExtra("subtitle");
            }
        }

        /// <summary>
        /// Re-queries the events and takes the current page index. It builds the optional title
        /// template plus a space, the person's name, the word and subtitle in parentheses, the dot
        /// string, a blank line and the title. Dates, place and text follow, each only when
        /// non-empty, and the footer comes last.
        /// </summary>
        private string EventShareText
        {
            get
            {
                var evList = getEvents();
                Event ev = evList[mViewPager.CurrentItem];

                string word = ActivityHelper.GetMyWord(this, person.ID);

                string shareTitleTemplate = GetString(Resource.String.event_share_template_title);
                if (!string.IsNullOrEmpty(shareTitleTemplate)) shareTitleTemplate += " ";

                string str = string.Format("{0}{1} {2} ({3}){4}\n\n{5}\n", shareTitleTemplate, person.FirstName, person.LastName, word + Subtitle, 
                    GetString(Resource.String.event_share_dot), ev.Title);

                string dates = string.Format("{0}", EventHelper.FormatDates(ev, Resources.Configuration.Locale.Language));
                string place = ev.Place;
                string text = ev.Text;

                if (!string.IsNullOrEmpty(dates)) str += dates + "\n";
                if (!string.IsNullOrEmpty(place)) str += place + "\n";
                if (!string.IsNullOrEmpty(text)) str += "\n"+text+"\n";

                str += "\n" + GetString(Resource.String.event_share_footer);
                return str;
            }
        }

        /// <summary>
        /// Item Select events of this activity
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                //Back Button on actionbar
                case Android.Resource.Id.Home:
                    Finish();
                    return true;

                // Button Edit Event properties
                case Resource.Id.edit_event_action:
                    Android.Support.V4.App.FragmentTransaction ftrans = SupportFragmentManager.BeginTransaction();
                    
                    // An empty tag makes the dialog refresh this activity through RefreshFields
                    // instead of looking up a tab fragment.
                    var dialog = EventDialogFragment.newInstance(curEvent.Person_id, string.Empty, curEvent.ID);
                    dialog.Show(ftrans, "dial");

                    return true;

                // Button Send Event
                case Resource.Id.send_event_action:
                    Intent shareIntent = new Intent();
                    shareIntent.SetAction(Intent.ActionSend);
                    // The text is computed when the item is tapped, so it matches the page in
                    // view.
                    shareIntent.PutExtra(Intent.ExtraText, EventShareText);
                    shareIntent.SetType("text/plain");
                    StartActivity(shareIntent);

                    return true;

                // Кнопка удаления ивента с подтверждением
                case Resource.Id.del_event_action:
                    AlertDialog.Builder builder = new AlertDialog.Builder(this);
                    builder.SetMessage(GetString(Resource.String.delete_event_confirm));
                    // The dialog cannot be dismissed without a choice; only yes deletes.
                    builder.SetCancelable(false);
                    builder.SetPositiveButton(GetString(Resource.String.yes), (param1, param2) => { Delete(); });
                    builder.SetNegativeButton(GetString(Resource.String.no), (param1, param2) => { });
                    builder.Show();
                    return true;

                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        /// <summary>
        /// Удаление события из БД
        /// </summary>
        private void Delete()
        {
            // Deletes curEvent, sets the refresh flag and closes the screen, so the pager itself
            // is never updated.
            EventManager.DeleteEvent(curEvent);
            PreferenceManager.GetDefaultSharedPreferences(this).Edit().PutInt("refresh_events", 1).Apply();
            Finish();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater inflater = MenuInflater;
            inflater.Inflate(Resource.Menu.activity_operate_event_menu, menu);
            return true;
        }
    }
}
