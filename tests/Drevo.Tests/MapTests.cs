using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Android.Database;
using Android.Device;
using Android.Widget;
using Drevo.Managers;
using Xunit;

namespace Drevo.Tests
{
    public class MapTests : IDisposable
    {
        const string Home = "lat/lng: (48.5,-12.3)&&Home";
        readonly HttpListener places;
        readonly string url;
        readonly CultureInfo culture = CultureInfo.CurrentCulture;

        public MapTests()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            places = PlacesService.PlacesServer.Start(port);
            url = "http://127.0.0.1:" + port + "/";
        }

        public void Dispose()
        {
            places.Stop();
            CultureInfo.CurrentCulture = culture;
        }

        /// <summary>
        /// The father saved with this birth place, his Personal tab open.
        /// </summary>
        Phone Father(string birthPlace)
        {
            var phone = TestPhone.New();
            phone.SetPreference("firstLaunch", "false");
            phone.SetPreference("places_url", url);
            PersonManager.SavePerson(new Person { imageID = 21, FirstName = "Ivan", BirthPlace = birthPlace });
            phone.Launch();
            phone.Tap("iv_21");
            return phone;
        }

        static string Map(Phone phone)
        {
            return phone.Screen().Split('\n').Single(l => l.Contains("MapSurface")).Trim().Substring("- MapSurface ".Length);
        }

        static string BirthPlace(Phone phone)
        {
            return phone.Find<TextView>("fr_birthPlace").Text;
        }

        static List<string> Rows(ICursor cursor, params string[] columns)
        {
            var rows = new List<string>();
            while (cursor.MoveToNext())
                rows.Add(string.Join("|", columns.Select(c => cursor.GetString(cursor.GetColumnIndexOrThrow(c)))));
            return rows;
        }

        [Fact]
        public void BirthPlaceIsShownAndPickedOnTheMapAndSavedOnThePerson()
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            var phone = Father(Home);
            Assert.Equal("Place of birth:\nHome", BirthPlace(phone));
            phone.Tap("gmaps_button");
            Assert.Equal("camera lat/lng: (48.5,-12.3) zoom 7; marker \"Home\" lat/lng: (48.5,-12.3)", Map(phone));

            phone.LongPressMap(10.25, 20.5);
            phone.Type("EditText", "Village");
            phone.Button("positive");
            phone.Menu("action_showmarker");
            Assert.Equal("camera lat/lng: (10.25,20.5) zoom 7; marker \"Village\" lat/lng: (10.25,20.5)", Map(phone));

            phone.Back();
            Assert.Equal("Place of birth:\nVillage", BirthPlace(phone));
            Assert.StartsWith("lat/lng: (10.25,20.5)&&Village", PersonManager.GetPerson(21).BirthPlace);
        }

        [Fact]
        public void MapRefusesWithoutNetworkMarkerOrName()
        {
            var phone = Father(null);
            phone.Network = false;
            phone.Tap("gmaps_button");
            Assert.IsType<PersonDetailsScreen>(phone.Top);
            Assert.Equal("No internet connection", phone.Toasts.Last());

            phone.Network = true;
            phone.Tap("gmaps_button");
            phone.Menu("action_showmarker");
            Assert.Equal("Create a marker first", phone.Toasts.Last());
            phone.LongPressMap(1.5, 2.5);
            phone.Button("positive");
            Assert.Equal("Enter a name for the marker", phone.Toasts.Last());
            Assert.Equal("camera -", Map(phone));

            phone.Back();
            Assert.Null(PersonManager.GetPerson(21).BirthPlace);
        }

        [Fact]
        public void ClearReturnsAnEmptyPlace()
        {
            var phone = Father(Home);
            phone.Tap("gmaps_button");
            phone.Menu("action_clear");
            Assert.Equal(" ", BirthPlace(phone));
            Assert.Equal("&&", PersonManager.GetPerson(21).BirthPlace);
            phone.Tap("gmaps_button");
            Assert.Equal("camera -", Map(phone));
        }

        [Fact]
        public void SearchAndSuggestionPutTheFoundPlaceOnTheMap()
        {
            var phone = Father(Home);
            phone.Tap("gmaps_button");
            phone.Menu("action_search");
            phone.Search("berlin");
            Assert.Matches("^camera lat/lng: \\(52.520008,13.404954\\) zoom [0-9.]+; marker \"Berlin, Germany\" lat/lng: \\(52.520008,13.404954\\)$", Map(phone));

            phone.Suggest("par", 0);
            Assert.EndsWith("; marker \"Paris, France\" lat/lng: (48.856614,2.352222)", Map(phone));
            Assert.DoesNotContain("Berlin", Map(phone));
            phone.Back();
            Assert.Equal("Place of birth:\nParis, France", BirthPlace(phone));
        }

        [Fact]
        public void PlaceProviderSearchesSuggestsAndGivesDetails()
        {
            var phone = Father(null);
            var resolver = phone.Top.ContentResolver;
            Assert.Equal(new[] { "Berlin, Germany|52.520008|13.404954" },
                Rows(resolver.Query(PlaceProvider.SEARCH_URI, null, null, new[] { "berlin" }, null), "description", "lat", "lng"));

            var suggest = Android.Net.Uri.Parse("content://com.drevo.PlaceProvider/search_suggest_query");
            var suggestion = Rows(resolver.Query(suggest, null, null, new[] { "par" }, null), "suggest_text_1", "suggest_intent_extra_data").Single().Split('|');
            Assert.Equal("Paris, France", suggestion[0]);
            Assert.Equal(new[] { "Paris, France|48.856614|2.352222" },
                Rows(resolver.Query(PlaceProvider.DETAILS_URI, null, null, new[] { suggestion[1] }, null), "description", "lat", "lng"));
        }

        [Theory]
        [InlineData("search", "zzzz", true)]
        [InlineData("search_suggest_query", "zzzz", true)]
        [InlineData("search", "berlin", false)]
        [InlineData("details", "ref0", false)]
        [InlineData("details", "nope", true)]
        public void NoMatchOrNoServiceGivesNoRows(string path, string query, bool serviceUp)
        {
            var phone = Father(null);
            if (!serviceUp)
                places.Stop();
            var cursor = phone.Top.ContentResolver.Query(Android.Net.Uri.Parse("content://com.drevo.PlaceProvider/" + path), null, null, new[] { query }, null);
            Assert.Equal(0, cursor.Count);
        }
    }
}
