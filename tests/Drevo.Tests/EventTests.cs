using System;
using System.Linq;
using Android.Device;
using Android.Widget;
using Drevo.Managers;
using Xunit;

namespace Drevo.Tests
{
    public class EventTests
    {
        static Phone EventsOfFather(params string[] titles)
        {
            var phone = TestPhone.New();
            PersonManager.SavePerson(new Person { imageID = 21, FirstName = "ivan", LastName = "petrov" });
            foreach (var title in titles)
                EventManager.SaveEvent(new Event { Person_id = 21, Title = title });
            phone.SetPreference("firstLaunch", "false");
            phone.Launch();
            phone.Tap("iv_21");
            phone.Tab(1);
            return phone;
        }

        static string[] Rows(Phone phone)
        {
            var list = phone.Find<ListView>("listViewItems");
            return Enumerable.Range(0, list.ChildCount).Select(i => list.GetChildAt(i))
                .Select(r => r.FindViewById<TextView>(Android.Resource.Id.Text1).Text + "|" + r.FindViewById<TextView>(Android.Resource.Id.Text2).Text).ToArray();
        }

        [Fact]
        public void EventsAreAddedListedOpenedEditedSharedAndDeleted()
        {
            var phone = EventsOfFather();
            Assert.Equal(new[] { "Add event|" }, Rows(phone));
            Assert.False(phone.Find<ListView>("listViewItems").GetChildAt(0).Clickable);
            phone.Tap("FloatingActionButton");
            phone.Type("eventTitle", "School");
            phone.Type("simpleDateDay", "1");
            phone.Select("dateMonthSpinner", 9);
            phone.Type("simpleDateYear", "1957");
            phone.Tap("eventSave");
            phone.Tap("FloatingActionButton");
            phone.Type("eventTitle", "Army");
            phone.Tap("datesSwitch");
            phone.Type("fromDateYear", "1962");
            phone.Select("toMonthSpinner", 5);
            phone.Type("toDateYear", "1965");
            phone.Type("eventPlace", "Kiev");
            phone.Tap("eventSave");
            Assert.Equal(new[] { "School|09.01.1957", "Army|1962 - 05.1965" }, Rows(phone));

            phone.Row("listViewItems", 1);
            Assert.Equal("2 of 2", phone.Find<TextView>("counter").Text);
            phone.Menu("edit_event_action");
            Assert.Equal("1965", phone.Find<TextView>("toDateYear").Text);
            phone.Type("eventTitle", "Navy");
            phone.Tap("eventSave");
            Assert.Equal("Navy", phone.Find<TextView>("opEvTitle").Text);
            Assert.Equal("Navy", EventManager.GetEvents(21)[1].Title);
            phone.Menu("send_event_action");
            var sent = phone.Intents.Last();
            Assert.Contains("type=text/plain", sent);
            Assert.Contains("Navy\n1962 - 05.1965\nKiev", sent);

            phone.Menu("del_event_action");
            phone.Button("positive");
            Assert.IsType<PersonDetailsScreen>(phone.Top);
            Assert.Equal("School", EventManager.GetEvents(21).Single().Title);
            Assert.Equal(new[] { "School|09.01.1957" }, Rows(phone));
        }

        [Theory]
        [InlineData("", "", "1957", null, "Enter a title")]
        [InlineData("Army", "", "1965", "1962", "The period ends before it starts")]
        [InlineData("School", "40", "1957", null, "Wrong date")]
        public void WrongInputIsRefusedWithAToast(string title, string day, string year, string toYear, string toast)
        {
            var phone = EventsOfFather();
            phone.Tap("FloatingActionButton");
            phone.Type("eventTitle", title);
            if (toYear == null)
            {
                phone.Type("simpleDateDay", day);
                phone.Type("simpleDateYear", year);
            }
            else
            {
                phone.Tap("datesSwitch");
                phone.Type("fromDateYear", year);
                phone.Type("toDateYear", toYear);
            }
            phone.Tap("eventSave");
            Assert.Equal(toast, phone.Toasts.LastOrDefault());
            Assert.Empty(EventManager.GetEvents(21));
            Assert.NotNull(phone.TopDialog);
        }

        [Fact]
        public void AnUnsavedPersonGetsAToastOnAdd()
        {
            var phone = TestPhone.Started();
            phone.Tap("iv_22");
            phone.Tab(1);
            phone.Tap("FloatingActionButton");
            Assert.Equal("Save this profile first", phone.Toasts.Single());
            Assert.Null(phone.TopDialog);
        }

        [Fact]
        public void ShareSendsTheEventOnTheShownPage()
        {
            var phone = EventsOfFather("School", "Army");
            phone.Row("listViewItems", 0);
            phone.Swipe("pager", 1);
            Assert.Equal("2 of 2", phone.Find<TextView>("counter").Text);
            phone.Menu("send_event_action");
            Assert.Contains("\nArmy\n", phone.Intents.Last());
        }

        [Fact]
        public void AnEditedEventShowsInTheListOnReturn()
        {
            var phone = EventsOfFather("School");
            phone.Row("listViewItems", 0);
            phone.Menu("edit_event_action");
            phone.Type("eventTitle", "Navy");
            phone.Tap("eventSave");
            phone.Back();
            Assert.Equal(new[] { "Navy|" }, Rows(phone));
        }

        [Fact]
        public void FormatDatesShowsPeriodDateOrNothing()
        {
            var period = new Event { FromDate = new DateTime(1962, 1, 1), FromDateMask = 11, ToDate = new DateTime(1965, 5, 9), ToDateMask = 0 };
            Assert.Equal("1962 - 09.05.1965", EventHelper.FormatDates(period, "ru"));
            Assert.Equal("01.09.1957", EventHelper.FormatDates(new Event { Date = new DateTime(1957, 9, 1), DateMask = 0 }, "ru"));
            Assert.Equal("", EventHelper.FormatDates(new Event()));
        }
    }
}
