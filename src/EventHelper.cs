/*
 * Turns an event's stored dates into display text. It chooses a range or a single date by which
 * masks are set, and formats each date through ActivityHelper.FormatBymask with that date's own
 * mask.
 */
using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Preferences;
using Java.IO;

using Android.Support.V4.App;

using Drevo.Managers;

namespace Drevo
{
    /// <summary>
    /// Вспомогательный класс событий, форматирует дату события для вывода на экран
    /// </summary>
    public static class EventHelper
    {
        /// <summary>
        /// A from mask other than 4 gives "from - to"; otherwise a single-date mask other than 4
        /// gives that date alone. With both at 4 the result is an empty string, which OperateEvent
        /// leaves out of shared text. The locale is passed through unchanged.
        /// </summary>
        public static string FormatDates(Event ev, string locale = "")
        {
            if (ev.FromDateMask != 4)
            {
                return string.Format("{0} - {1}", FormatDate(ev, (int)EVENTS_DATES_TYPES.FROM_DATE, locale),
                    FormatDate(ev, (int)EVENTS_DATES_TYPES.TO_DATE, locale));
            }
            else if (ev.DateMask != 4)
            {
                return string.Format("{0}", FormatDate(ev, (int)EVENTS_DATES_TYPES.DEFAULT_DATE, locale));
            }

            return "";
        }

        /// <summary>
        /// Picks the date and mask pair for the requested slot and formats it with no prefix. An
        /// unknown slot type returns an empty string.
        /// </summary>
        private static string FormatDate(Event ev, int dateType, string locale = "")
        {
            string dt = "";

            switch (dateType)
            {
                case (int)EVENTS_DATES_TYPES.FROM_DATE:
                    dt = ActivityHelper.FormatBymask(ev.FromDate, ev.FromDateMask, "", locale);
                    break;
                case (int)EVENTS_DATES_TYPES.TO_DATE:
                    dt = ActivityHelper.FormatBymask(ev.ToDate, ev.ToDateMask, "", locale);
                    break;
                case (int)EVENTS_DATES_TYPES.DEFAULT_DATE:
                    dt = ActivityHelper.FormatBymask(ev.Date, ev.DateMask, "", locale);
                    break;
            }

            return dt;
        }
    }
}
