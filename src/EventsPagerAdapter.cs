/*
 * Feeds a ViewPager one EventFragment per event, created by position from the array given at
 * construction; the page count is that array's length.
 */
using Android.Support.V4.App;

namespace Drevo
{
    class EventsPagerAdapter : FragmentPagerAdapter
    {
        private Event[] events;

        public EventsPagerAdapter(FragmentManager fm, Event[] events) : base(fm)
        {
            this.events = events;
        }

        public override Fragment GetItem(int pos)
        {
            return EventFragment.newInstance(events[pos]);
        }

        public override int Count
        {
            get
            {
                return events.Length;
            }
        }
    }
}
