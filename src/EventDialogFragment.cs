/*
 * Shows a non-cancelable dialog for creating or editing one event of a person, with a title,
 * description, place and either a single date or a from–to range chosen by a switch. newInstance
 * packs the person id, the caller's fragment tag and the event id into Arguments, and OnCreateView
 * reads them back before it binds the views. An event id of 0 means a new event; any other id
 * loads the stored event and fills the fields. On save, the fields are copied into the event and
 * the dates are written through AndroidViewsHelper.SetDates, whose boolean result gates the save;
 * a range is also checked for order before the event is updated or inserted. After saving, the
 * opener is refreshed: the tab fragment named by the tag if one was given, otherwise the hosting
 * OperateEvent activity.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using Android.Support.V4.App;

using Drevo.Managers;

namespace Drevo
{
    /// <summary>
    /// Holds the view references found in OnCreateView and the event being edited; the view fields
    /// stay null until that method has run.
    /// </summary>
    public class EventDialogFragment : Android.Support.V4.App.DialogFragment
    {
        private Button eventSave;
        private Button eventCancel;
        private EditText eventTitle;
        private EditText eventText;

        private Spinner fromMonth;
        private Spinner toMonth;
        private Spinner dateMonth;

        private EditText fromDay;
        private EditText toDay;

        private EditText fromYear;
        private EditText toYear;

        private EditText dateDay;
        private EditText dateYear;
        private EditText evPlace;

        private LinearLayout toBlock;
        private LinearLayout fromBlock;
        private LinearLayout dateBlock;

        private Switch dateSwitcher;

        /// <summary>
        /// Copied from Arguments in OnCreateView. A value of 0 skips loading and makes SaveOrUpdate
        /// insert; any other value loads the event and makes it update.
        /// </summary>
        private int eventID;
        /// <summary>
        /// Null for a new event until the first Save tap creates one, so later Save taps after a
        /// failed check reuse and overwrite the same object.
        /// </summary>
        private Event curEv;
        /// <summary>
        /// Owner of the event; while it is 0 the save handler does not save and shows no message
        /// about it.
        /// </summary>
        private int person_id;
        /// <summary>
        /// Tag of the TabEventFragment to reload after saving; an empty tag means the host activity
        /// is an OperateEvent.
        /// </summary>
        private string frTag;

        /// <summary>
        /// Android recreates fragments through this empty constructor, so state travels in the
        /// Bundle set by newInstance rather than in constructor parameters.
        /// </summary>
        public EventDialogFragment()
        {

        }

        /// <summary>
        /// Puts all three values into Arguments, which are restored when the fragment is recreated,
        /// unlike plain fields.
        /// </summary>
        public static EventDialogFragment newInstance(int person_id, string frTag, int eventID)
        {
            var dialogue = new EventDialogFragment();
            dialogue.Arguments = new Bundle();
            dialogue.Arguments.PutInt("person_id", person_id);
            dialogue.Arguments.PutString("frTag", frTag);
            dialogue.Arguments.PutInt("eventID", eventID);

            return dialogue;
        }

        /// <summary>
        /// При запуске создания диалога
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            //нет заголовка. Можно использовать кастомный заголовок.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnCreateView(inflater, container, savedInstanceState);
            // Missing keys read back as 0 for the ints and null for the tag, which the code treats
            // as a new event and no tab fragment.
            person_id = Arguments.GetInt("person_id");
            frTag = Arguments.GetString("frTag");
            eventID = Arguments.GetInt("eventID");

            View v = inflater.Inflate(Resource.Layout.DialogEventLayout, container, false);

            dateSwitcher = v.FindViewById<Switch>(Resource.Id.datesSwitch);

            //Текст описания
            eventText = v.FindViewById<EditText>(Resource.Id.eventText);

            //Кнопка "Сохранить"
            eventSave = v.FindViewById<Button>(Resource.Id.eventSave);

            //Кнопка "Отмена"
            eventCancel = v.FindViewById<Button>(Resource.Id.eventCancel);

            //Заголовок события
            eventTitle = v.FindViewById<EditText>(Resource.Id.eventTitle);

            //Место события
            evPlace = v.FindViewById<EditText>(Resource.Id.eventPlace);

            //Не закрывать диалог вне поля диалога
            Cancelable = false;

            //Даты
            fromMonth = v.FindViewById<Spinner>(Resource.Id.fromMonthSpinner);
            toMonth = v.FindViewById<Spinner>(Resource.Id.toMonthSpinner);
            dateMonth = v.FindViewById<Spinner>(Resource.Id.dateMonthSpinner);

            // One adapter is shared by all three month spinners. FillDataToFields selects position
            // N for month N (March selects position 3), and position 0 is treated as no month
            // chosen.
            var monthsAdapter = ArrayAdapter.CreateFromResource(Activity, Resource.Array.event_date_months_array, global::Android.Resource.Layout.SimpleSpinnerItem);
            monthsAdapter.SetDropDownViewResource(global::Android.Resource.Layout.SimpleSpinnerDropDownItem);
            fromMonth.Adapter = monthsAdapter;
            toMonth.Adapter = monthsAdapter;
            dateMonth.Adapter = monthsAdapter;

            toBlock = v.FindViewById<LinearLayout>(Resource.Id.toDateBlock);
            fromBlock = v.FindViewById<LinearLayout>(Resource.Id.fromDateBlock);
            dateBlock = v.FindViewById<LinearLayout>(Resource.Id.dateBlock);

            toDay = v.FindViewById<EditText>(Resource.Id.toDateDay);
            fromDay = v.FindViewById<EditText>(Resource.Id.fromDateDay);
            dateDay = v.FindViewById<EditText>(Resource.Id.simpleDateDay);

            toYear = v.FindViewById<EditText>(Resource.Id.toDateYear);
            fromYear = v.FindViewById<EditText>(Resource.Id.fromDateYear);
            dateYear = v.FindViewById<EditText>(Resource.Id.simpleDateYear);

            var eventTitleListener = eventTitle.ViewTreeObserver;

            eventTitleListener.GlobalLayout += (sender, e) =>
            {
            };

            //выбор события если это редактирование
            if (eventID != 0)
            {
                curEv = EventManager.GetEvent(eventID);
                FillDataToFields();
            }

            dateSwitcher.TextOff = GetString(Resource.String.single_date);
            dateSwitcher.TextOn = GetString(Resource.String.event_dates_from_to);

            // Turning the switch on shows the from/to blocks and carries any single date already
            // typed into the from fields, so 12 / March / 1950 becomes the from date. Turning it
            // off only swaps visibility and keeps the range fields' contents.
            dateSwitcher.CheckedChange += (sender, e) =>
            {
                if (dateSwitcher.Checked)
                {
                    toBlock.Visibility = ViewStates.Visible;
                    fromBlock.Visibility = ViewStates.Visible;
                    dateBlock.Visibility = ViewStates.Gone;

                    if (!string.IsNullOrEmpty(dateDay.Text)) fromDay.Text = dateDay.Text;
                    if (!string.IsNullOrEmpty(dateYear.Text)) fromYear.Text = dateYear.Text;

                    // Position 0 is not copied, so an unchosen single-date month leaves the from
                    // month unchanged.
                    if (dateMonth.SelectedItemPosition != 0)
                    {
                        fromMonth.SetSelection(dateMonth.SelectedItemPosition);
                    }
                }
                else
                {
                    toBlock.Visibility = ViewStates.Gone;
                    fromBlock.Visibility = ViewStates.Gone;
                    dateBlock.Visibility = ViewStates.Visible;
                }

            };

            // Обработка кнопки "Отмена"
            eventCancel.Click += (sender, e) =>
            {
                Dismiss();
            };

            // Обработка кнопки "Сохранить"
            eventSave.Click += (sender, e) =>
            {
                // Stays false unless the dates are accepted, which blocks saving even when the
                // title is valid.
                bool needSave = false;

                if (curEv == null)
                {
                    curEv = new Event();
                }

                curEv.Title = eventTitle.Text;
                curEv.Text = eventText.Text;
                curEv.Place = evPlace.Text;
                curEv.Person_id = person_id;

                //Если указываются две даты, то...
                if (dateSwitcher.Checked)
                {
                    curEv.Date = default(DateTime); //очищаем default date
                    curEv.DateMask = 4; //очищаем маску
                    // Because of &&, the to date is only written when the from date was accepted.
                    needSave = AndroidViewsHelper.SetDates(Activity, (int)EVENTS_DATES_TYPES.FROM_DATE, fromYear.Text, fromMonth.SelectedItemPosition, fromDay.Text, curEv)
                                && AndroidViewsHelper.SetDates(Activity, (int)EVENTS_DATES_TYPES.TO_DATE, toYear.Text, toMonth.SelectedItemPosition, toDay.Text, curEv);

                    // Only a range whose two dates were both accepted is checked for order.
                    if(needSave) needSave = ValidateDateRange(curEv);
                }
                //иначе делаем наоборот
                else
                {
                    curEv.FromDate = default(DateTime); //очищаем from date
                    curEv.ToDate = default(DateTime); //очищаем to date
                    curEv.FromDateMask = 4; //очищаем from mask
                    curEv.ToDateMask = 4; //очищаем to mask
                    needSave = AndroidViewsHelper.SetDates(Activity, (int)EVENTS_DATES_TYPES.DEFAULT_DATE, dateYear.Text, dateMonth.SelectedItemPosition, dateDay.Text, curEv);
                }

                //если заголовок неверен или пуст
                if (string.IsNullOrEmpty(curEv.Title) || string.IsNullOrWhiteSpace(curEv.Title))
                {
                    Toast.MakeText(Activity, GetString(Resource.String.event_title_is_empty), ToastLength.Short).Show();
                }

                //если все верно и можно сохранять
                if (!string.IsNullOrWhiteSpace(curEv.Title) && person_id != 0 && needSave)
                {
                    this.SaveOrUpdate(curEv);

                    // A non-empty tag names a TabEventFragment in the activity's fragment manager.
                    // An empty tag is what OperateEvent passes, so the activity itself is cast and
                    // refreshed.
                    if (!string.IsNullOrEmpty(frTag))
                    {
                        TabEventFragment tb = (TabEventFragment)Activity.SupportFragmentManager.FindFragmentByTag(frTag);
                        tb.ReloadEvents();
                    }
                    else
                    {
                        OperateEvent oEv = (OperateEvent)Activity;
                        oEv.RefreshFields();
                    }

                    Dismiss();
                }
            };

            return v;
        }

        /// <summary>
        /// The choice depends on eventID rather than on curEv, so a dialog opened with a non-zero
        /// id always updates.
        /// </summary>
        private void SaveOrUpdate(Event ev)
        { 
            if (eventID != 0)
            {
                EventManager.UpdateEvent(ev);
            }
            else
            {
                EventManager.SaveEvent(ev);
            }
        }

        public override void OnCancel(IDialogInterface dialog)
        {
        }

        /// <summary>
        /// При запуске диалога 
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            // Applied in OnResume, once the dialog window exists. It makes the dialog full width
            // and as tall as its content, on a white background.
            Dialog.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            Dialog.Window.SetBackgroundDrawable(new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.White));
        }

        /// <summary>
        /// A to-date mask other than 4 marks a range. Years are always filled, the day only for
        /// MASKS.DAY, and the month for MASKS.MONTH or DAY; a from date 1941-06 with mask MONTH
        /// shows June 1941 with an empty day. Otherwise a single date follows the same rules; with
        /// both masks at 4, only title, text and place are filled.
        /// </summary>
        private void FillDataToFields()
        {
            eventTitle.Text = curEv.Title;
            eventText.Text = curEv.Text;
            evPlace.Text = curEv.Place;

            if (curEv.ToDateMask != 4)
            {
                dateSwitcher.Checked = true;
                toBlock.Visibility = ViewStates.Visible;
                fromBlock.Visibility = ViewStates.Visible;
                dateBlock.Visibility = ViewStates.Gone;

                this.toYear.Text = curEv.ToDate.Year.ToString();
                this.fromYear.Text = curEv.FromDate.Year.ToString();

                if (curEv.ToDateMask == (int)MASKS.DAY)
                {
                    this.toDay.Text = curEv.ToDate.Day.ToString();
                }

                if (curEv.ToDateMask == (int)MASKS.MONTH || curEv.ToDateMask == (int)MASKS.DAY)
                {
                    this.toMonth.SetSelection(curEv.ToDate.Month);
                }

                if (curEv.FromDateMask == (int)MASKS.DAY)
                {
                    this.fromDay.Text = curEv.FromDate.Day.ToString();
                }

                if (curEv.FromDateMask == (int)MASKS.MONTH || curEv.FromDateMask == (int)MASKS.DAY)
                {
                    this.fromMonth.SetSelection(curEv.FromDate.Month);
                }
            }
            else if (curEv.DateMask != 4)
            {
                if (curEv.DateMask == (int)MASKS.DAY)
                {
                    this.dateDay.Text = curEv.Date.Day.ToString();
                }

                if (curEv.DateMask == (int)MASKS.MONTH || curEv.DateMask == (int)MASKS.DAY)
                {
                    this.dateMonth.SetSelection(curEv.Date.Month);
                }

                dateSwitcher.Checked = false;
                this.dateYear.Text = curEv.Date.Year.ToString();
            }
        }

        /// <summary>
        /// Rejects a range whose from date is later than its to date and shows a toast; equal dates
        /// pass.
        /// </summary>
        private bool ValidateDateRange(Event ev)
        {
            if (ev.FromDate > ev.ToDate)
            {
                Toast.MakeText(Activity, GetString(Resource.String.event_wrong_dates), ToastLength.Short).Show();
                return false;
            }

            return true;
        }
    }
}
