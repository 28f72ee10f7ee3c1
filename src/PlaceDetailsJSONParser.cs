/*
 * Extracts a place's coordinates and formatted address from a details response. It returns them as
 * a list holding one string dictionary, or an empty list if any value cannot be read.
 */
using Android.Util;
using Org.Json;
using System.Collections.Generic;

namespace Drevo
{
    public class PlaceDetailsJSONParser
    {
        /** Receives a JSONObject and returns a list */

        public PlaceDetailsJSONParser()
        {

	    }

	    /// <summary>
	    /// Reads result.geometry.location.lat and lng and result.formatted_address. A missing key
	    /// throws JSONException, and any other error, such as a value that fails the double cast,
	    /// is caught too; both cases return an empty list.
	    /// </summary>
	    public List<Dictionary<string, string>> Parse(JSONObject jObject) {
            double lat = double.Parse("0");
            double lng = double.Parse("0");
            string address = "";

            Dictionary<string, string> place = new Dictionary<string, string>();
            List<Dictionary<string, string>> placesList = new List<Dictionary<string, string>>();

            try {

                lat = (double)jObject.GetJSONObject("result").GetJSONObject("geometry").GetJSONObject("location").Get("lat");

                lng = (double)jObject.GetJSONObject("result").GetJSONObject("geometry").GetJSONObject("location").Get("lng");

                address = (string)jObject.GetJSONObject("result").Get("formatted_address");

            } catch (JSONException e) {
                e.PrintStackTrace();
                return placesList;
            } catch (System.Exception) {
                return placesList;
            }

            // On success the single dictionary holds exactly the keys lat, lng and
            // formatted_address.
            place.Add("lat", lat.ToString());
            place.Add("lng", lng.ToString());
            place.Add("formatted_address", address);
            placesList.Add(place);
            return placesList;
        }
    }
}
