/*
 * Serves place lookups from the Places web service through a read-only content provider. Query
 * matches the URI to one of three codes. Search fetches autocomplete predictions for
 * selectionArgs[0] and then the details of each prediction to get coordinates. Suggestions returns
 * the predictions as search-suggestion rows. Details fetches one place by its reference. Every
 * request URL starts with PlacesUrl and is downloaded by DownloadUrl; a failed download yields
 * text that fails JSON parsing, which leaves the cursor empty.
 */
using System;
using System.Text;
using Android.Content;
using Android.Database;
using Java.IO;
using Java.Net;
using System.Collections.Generic;
using Org.Json;
using Android.Net;
using Java.Util;
using Android.Widget;
using Android.App;
using Android.Preferences;

namespace Drevo
{
    /// <summary>
    /// The authority in this attribute must match AUTHORITY, or the URIs below will not reach this
    /// provider.
    /// </summary>
    [ContentProvider(new string[] { "com.drevo.PlaceProvider" }, Name = "com.drevo.PlaceProvider")]
    public class PlaceProvider : ContentProvider
    {
        public const string AUTHORITY = "com.drevo.PlaceProvider";
        // Clients pass these URIs to Query, and their last path segment must match a path
        // registered in buildUriMatcher.
        public static Android.Net.Uri SEARCH_URI = Android.Net.Uri.Parse("content://" + AUTHORITY + "/" + "search");
        public static Android.Net.Uri DETAILS_URI = Android.Net.Uri.Parse("content://" + AUTHORITY + "/" + "details");
        private const int SEARCH = 1;
        private const int SUGGESTIONS = 2;
        private const int DETAILS = 3;
        private UriMatcher mUriMatcher = buildUriMatcher();
        // Appended verbatim as the last query parameter of every request.
        private string mKey = "key=YOUR_GOOGLE_MAPS_API_KEY";

        // The Places web service's address, which a preference may point elsewhere.
        private string PlacesUrl
        {
            // Read on every access, so a changed preference applies to the next request; the value
            // must end in a slash because "details/" and "autocomplete/" are appended directly.
            get { return PreferenceManager.GetDefaultSharedPreferences(Application.Context).GetString("places_url", "https://maps.googleapis.com/maps/api/place/"); }
        }

        private static UriMatcher buildUriMatcher()
        {
            UriMatcher matcher = new UriMatcher(UriMatcher.NoMatch);

            matcher.AddURI(AUTHORITY, "search", SEARCH);
            // "search_suggest_query" is the path Android's search framework queries for
            // suggestions, which is why this case returns SearchManager column names.
            matcher.AddURI(AUTHORITY, "search_suggest_query", SUGGESTIONS);
            matcher.AddURI(AUTHORITY, "details", DETAILS);

            return matcher;
        }


        public override ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            ICursor newCursor = null;
            PlaceJSONParser jParser = new PlaceJSONParser();
            PlaceDetailsJSONParser singleParser = new PlaceDetailsJSONParser();
            String sPlaces = "";
            String sDetails = "";

            List<Dictionary<String, String>> list = null;
            List<Dictionary<String, String>> searchResults = null;
            MatrixCursor cursor = null;
            // A URI matching none of the three codes falls through the switch, and Query returns
            // null.
            int uriType = mUriMatcher.Match(uri);
            switch (uriType)
            {
                case SEARCH:
                    cursor = new MatrixCursor(new String[] { "description", "lat", "lng" });
                    jParser = new PlaceJSONParser();
                    singleParser = new PlaceDetailsJSONParser();
                    // Only selectionArgs[0] is used as the query text, so the array must have at
                    // least one element.
                    sPlaces = GetPlaces(selectionArgs); // Getting place list

                    // jSon를 list로 변환
                    try
                    {
                        // Each prediction triggers one more blocking details request, so three
                        // predictions cost four downloads on the calling thread.
                        list = jParser.Parse(new JSONObject(sPlaces));
                        // 검색
                        for (int i = 0; i < list.Count; ++i)
                        {
                            //place search
                            Dictionary<string, string> hm = list[i];
                            singleParser = new PlaceDetailsJSONParser();
                            // Each prediction must carry "reference" and "description" keys, and
                            // each detail must carry "lat" and "lng" keys, because the dictionary
                            // indexer throws on a missing key.
                            sDetails = GetPlaceDetails(hm["reference"]);
                            searchResults = singleParser.Parse(new JSONObject(sDetails));
                            for (int j = 0; j < searchResults.Count; ++j)
                            {
                                Dictionary<string, string> location = searchResults[j];

                                // matrix cursor에 row 추가
                                Java.Lang.Object[] row = new Java.Lang.Object[3];
                                // One row is added for each detail result, pairing the
                                // prediction's description with that result's coordinates.
                                row[0] = hm["description"];
                                row[1] = location["lat"];
                                row[2] = location["lng"];

                                cursor.AddRow(row);
                            }
                        }
                    }
                    catch (JSONException e)
                    {
                        // A JSONException stops the remaining loop, and rows already added stay in
                        // the returned cursor.
                        e.PrintStackTrace();
                    }

                    newCursor = cursor;
                    break;
                case SUGGESTIONS:    // for "search_suggest_query"
                    // These are SearchManager suggestion columns, and suggest_intent_extra_data
                    // carries the place reference, so a chosen suggestion can be resolved through
                    // the details case.
                    cursor = new MatrixCursor(new String[] { "_id", "suggest_text_1","suggest_intent_extra_data" });
                    jParser = new PlaceJSONParser();
                    sPlaces = GetPlaces(selectionArgs); // Getting place list

                    // jSon를 list로 변환
                    try
                    {
                        list = jParser.Parse(new JSONObject(sPlaces));
                        // 검색 리스트에 아이템 더하기
                        for (int i = 0; i < list.Count; ++i)
                        {
                            //place search
                            Dictionary<String, String> hm = list[i];
                            // The _id values are the positions as text: "0", "1", "2" and so on.
                            cursor.AddRow(new Java.Lang.Object[] { i.ToString() ,hm["description"], hm["reference"] });
                        }
                    }
                    catch (JSONException e)
                    {
                        e.PrintStackTrace();
                    }

                    newCursor = cursor;
                    break;
                case DETAILS:
                    cursor = new MatrixCursor(new String[] { "description", "lat", "lng" });
                    singleParser = new PlaceDetailsJSONParser();
                    // Here selectionArgs[0] must be a place reference such as one from a
                    // suggestion row, not free text.
                    sDetails = GetPlaceDetails(selectionArgs[0]);

                    // jSon를 list로 변환
                    try
                    {
                        searchResults = singleParser.Parse(new JSONObject(sDetails));
                        for (int j = 0; j < searchResults.Count; ++j)
                        {
                            Dictionary<String, String> hm = searchResults[j];

                            // Unlike search, this case uses the details response's
                            // formatted_address rather than a prediction's description.
                            cursor.AddRow(new Java.Lang.Object[] { hm["formatted_address"], hm["lat"], hm["lng"] });
                        }
                    }
                    catch (JSONException e)
                    {
                        e.PrintStackTrace();
                    }

                    newCursor = cursor;
                    break;
            }
            return newCursor;
        }

        public override int Delete(Android.Net.Uri uri, string selection, string[] selectionArgs)
        {
            return 0;
        }

        public override string GetType(Android.Net.Uri uri)
        {
            return null;
        }

        public override Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values)
        {
            return null;
        }

        public override bool OnCreate()
        {            
            return false;
        }

        public override int Update(Android.Net.Uri uri, ContentValues values, string selection, string[] selectionArgs)
        {
            return 0;
        }


        // Fetches data from url passed
        private string DownloadUrl(string strUrl)
        {
            // Stays empty if the request fails before the body has been read.
            String data = "";
            System.IO.Stream iStream = null;
            HttpURLConnection urlConnection = null;
            try
            {
                URL url = new URL(strUrl);

                // Creating an http connection to communicate with url
                urlConnection = (HttpURLConnection)url.OpenConnection();

                // Connecting to url
                urlConnection.Connect();

                // Reading data from url
                iStream = urlConnection.InputStream;

                // Lines are joined without separators, which leaves JSON content intact.
                BufferedReader br = new BufferedReader(new InputStreamReader(iStream));

                StringBuilder sb = new StringBuilder();

                String line = "";
                while ((line = br.ReadLine()) != null)
                {
                    sb.Append(line);
                }

                data = sb.ToString();

                br.Close();
            }
            catch (Exception e)
            {
                Java.Lang.Thread.Sleep(1);
            }
            finally
            {
                // These run whether or not reading succeeded, closing the stream and then dropping
                // the connection.
                if (iStream != null)
                    iStream.Close();
                if (urlConnection != null)
                    urlConnection.Disconnect();
            }
            return data;
        }

        private String GetPlaceDetailsUrl(String reference)
        {

            // reference of place
            String input = "reference=" + reference;

            // Sensor disabled
            String sensor = "sensor=false";

            // An empty "key_language" preference falls back to the device locale's language code,
            // such as "de".
            string language = PreferenceManager.GetDefaultSharedPreferences(Application.Context).GetString("key_language", "");

            if (language.Length == 0)
                language = Locale.Default.Language.ToString();

            // With reference "abc" and language "en", the URL ends in
            // details/json?reference=abc&sensor=false&language=en& followed by mKey.
            string csLanguage = string.Format("&language={0}", language);
            // Building the parameters to the web service
            String parameters = input + "&" + sensor + csLanguage + "&" + mKey;

            // Output format
            String output = "json";

            // Building the url to the web service
            String url = PlacesUrl + "details/" + output + "?" + parameters;

            return url;
        }
        /** A method to download json data for place details */
        private String GetPlaceDetails(String reference)
        {

            // For storing data from web service
            String data = "";

            String url = GetPlaceDetailsUrl(reference);

            try
            {
                // Fetching the data from web service
                data = DownloadUrl(url);
            }
            catch (IOException e)
            {
                e.PrintStackTrace();
            }

            return data;
        }

        private String getPlacesUrl(String qry)
        {
            // place to be be searched
            try {
                // The query is URL-encoded as UTF-8, so "New York" becomes "input=New+York".
                qry = "input=" + Java.Net.URLEncoder.Encode(qry, "utf-8");
            } catch (UnsupportedEncodingException e) {
                e.PrintStackTrace();
            }

            // place type to be searched
            String types = "types=geocode";

            // Sensor disabled
            String sensor = "sensor=false";
            // The parameters are joined in a fixed order, with mKey last, after the encoded input,
            // the geocode type filter and the sensor flag.
            String parameters = qry + "&" + types + "&" + sensor + "&" + mKey;

            // Output format
            String output = "json";

            // Building the url to the web service
            String url = PlacesUrl + "autocomplete/" + output + "?" + parameters;

            return url;
        }

        /** A method to download json data from url */
        private String GetPlaces(string[] @params)
        {

            String data = "";

            String url = getPlacesUrl(@params[0]);

            try
            {
                // Fetching the data from web service
                data = DownloadUrl(url);
            }
            catch (Exception e)
            {
            }

            return data;
        }
    }
}
