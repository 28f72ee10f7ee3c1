using System.Collections.Generic;
using Org.Json;

namespace Drevo
{
    public class PlaceJSONParser
    {
        /** Receives a JSONObject and returns a list */

        public PlaceJSONParser()
        {

        }
        public List<Dictionary<string, string>> Parse(JSONObject jObject)
        {
            JSONArray jPlaces = null;
            try
            {
                /** Retrieves all the elements in the 'predictions' array */
                jPlaces = jObject.GetJSONArray("predictions");
            }
            catch (JSONException e)
            {
                e.PrintStackTrace();
                throw;
            }
            /** Invoking GetPlaces with the array of json object
            * where each json object represent a place
            */
            return GetPlaces(jPlaces);
        }


        private List<Dictionary<string, string>> GetPlaces(JSONArray jPlaces)
        {
            int placesCount = jPlaces.Length();
            List<Dictionary<string, string>> placesList = new List<Dictionary<string, string>>();
            Dictionary<string, string> place = null;

            /** Taking each place, parses and adds to list object */
            for (int i = 0; i < placesCount; i++)
            {
                try
                {
                    /** Call GetPlace with place JSON object to parse the place */
                    place = GetPlace((JSONObject)jPlaces.Get(i));
                    placesList.Add(place);

                }
                catch (JSONException e)
                {
                    e.PrintStackTrace();
                }
            }
            return placesList;
        }


        /** Parsing the Place description object */
        private Dictionary<string, string> GetPlace(JSONObject jPlace)
        {


            Dictionary<string, string> place = new Dictionary<string, string>();
            string id = "";
            string reference = "";

            string description = "";

            try
            {
                // Extracting Place description, if available
                description = jPlace.GetString("description");
                id = jPlace.GetString("id");
                reference = jPlace.GetString("reference");

                place.Add("description", description);
                place.Add("_id", id);
                place.Add("reference", reference);

            }
            catch (JSONException e)
            {
                e.PrintStackTrace();
                throw;
            }


                return place;
        }
    }
}
