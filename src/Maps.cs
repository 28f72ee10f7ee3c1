/*
 * Shows a map in which the user picks one named place and hands it back to the calling screen as a
 * result. OnCreate styles the action bar and adds the map fragment once. OnResume gets the map,
 * draws the saved place passed in the "marker" extra and listens for long presses. Searches come
 * back through OnNewIntent and run through a loader against PlaceProvider. Every marker change
 * rewrites the "coord" result at once, while the clear item returns an empty "coord". The fields
 * _map, _mapFragment and marker hold the state these steps share.
 */
using System;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Gms.Maps;
using Android.Database;
using Drevo.Managers;
using Android.Gms.Maps.Model;
using Android.Views;
using System.Text.RegularExpressions;
using System.Globalization;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;

namespace Drevo
{
    /// <summary>
    /// SingleTop sends a search started from this screen to OnNewIntent on the same instance, so
    /// the map and the current marker stay as they are.
    /// </summary>
    [Activity(LaunchMode = LaunchMode.SingleTop)]
    [MetaData("android.app.searchable", Resource = "@xml/searchable")]
    [IntentFilter(new[] { "android.intent.action.SEARCH" })]
    public class Maps : Activity, LoaderManager.ILoaderCallbacks
    {
        private GoogleMap _map;
        private MapFragment _mapFragment;
        // Holds the single marker now on the map, which is also the one sent back; it stays null
        // until a saved place is parsed or a marker is made, and the show-marker item checks for
        // that.
        MarkerOptions marker;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.Map);

            // CurrentPerson looks up the "person_id" extra, which falls back to 0, and may give
            // null; the title is only filled when a person is found.
            var person = CurrentPerson;

            ActionBar actionBar = ActionBar;
            actionBar.SetBackgroundDrawable(new ColorDrawable(Resources.GetColor(Resource.Color.actionbar)));
            actionBar.DisplayOptions = ActionBarDisplayOptions.ShowTitle | ActionBarDisplayOptions.HomeAsUp;
            actionBar.SetHomeButtonEnabled(true);
            ActionBar.SetDisplayShowHomeEnabled(true);
            actionBar.SetDisplayHomeAsUpEnabled(true);
            actionBar.SetDisplayShowTitleEnabled(false);
            AndroidViewsHelper.FormatBackABButton(this); 

            actionBar.SetDisplayShowCustomEnabled(true);
            actionBar.SetCustomView(Resource.Layout.ABCustomTitle);
            // After SetCustomView the custom title layout is part of the activity's views, so
            // Text1 and Text2 resolve to its two text views.
            var title = FindViewById<TextView>(Android.Resource.Id.Text1);
            title.Text = "";
            var subtitle = FindViewById<TextView>(Android.Resource.Id.Text2);
            subtitle.SetText(Intent.GetStringExtra("subtitle"), TextView.BufferType.Normal);
            if (person != null)
            {
                ActivityHelper.SetActionBarTitle(title, person, this.Resources.Configuration.Locale.Language);
            }
            AndroidViewsHelper.FormatABTitle(this, title);
            AndroidViewsHelper.FormatABTitle(this, subtitle);

            // The fragment is looked up by its "map" tag first because the fragment manager brings
            // back the earlier fragment when the activity is recreated; adding it again would
            // stack a second map.
            _mapFragment = FragmentManager.FindFragmentByTag("map") as MapFragment;
            if (_mapFragment == null)
            {
                var mapOptions = new GoogleMapOptions()
                    .InvokeMapType(GoogleMap.MapTypeNormal)
                    .InvokeZoomControlsEnabled(true)
                    .InvokeCompassEnabled(true);

                var fragTx = FragmentManager.BeginTransaction();
                _mapFragment = MapFragment.NewInstance(mapOptions);
                fragTx.Add(Resource.Id.map, _mapFragment, "map");
                fragTx.Commit();
            }
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            Finish();
        }


        protected override void OnResume()
        {
            base.OnResume();
            // The map is fetched here and not in OnCreate because the fragment added there may not
            // have its map yet; while _map stays null, every resume tries again.
            SetupMapIfNeeded();
        }

        private void SetupMapIfNeeded()
        {
            // The null check makes the saved-place marker and the long-click handler attach only
            // once, since otherwise each resume would add another handler.
            if (_map == null)
            {
                _map = _mapFragment.Map;
                if (_map != null)
                {
                    var indicatePersonMarker = Intent.GetStringExtra("marker"); //get coordinates string from Intent
                    // The extra is expected as "<position text>&&<name>"; a bare "&&" means both
                    // parts are empty, so no marker is drawn.
                    if (!String.IsNullOrEmpty(indicatePersonMarker) && indicatePersonMarker != "&&") 
                    {
                        // For example, "lat/lng: (48.5,-12.3)&&Home" splits into "lat/lng:
                        // (48.5,-12.3)" and "Home", and the second part becomes the title.
                        var persMark = Regex.Split(indicatePersonMarker, "&&"); 
                        // The pattern finds decimals with an optional leading minus; in the
                        // example it matches "48.5" and then "-12.3", taken as latitude and
                        // longitude, while whole numbers without a point are not matched.
                        var coords = Regex.Matches(persMark[0], "\\d*\\.\\d+|\\-\\d*\\.\\d+"); //get latitude and longitude

                        //Convert string to double
                        double latitude;
                        double longitude;
                        // The position text always has a dot as the decimal separator, so it is
                        // parsed in the invariant culture, whatever the device's culture.
                        try
                        {
                            latitude = double.Parse(coords[0].ToString(), CultureInfo.InvariantCulture);
                            longitude = double.Parse(coords[1].ToString(), CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                            latitude = double.Parse(coords[0].ToString().Replace('.', ','));
                            longitude = double.Parse(coords[1].ToString().Replace('.', ','));
                        }

                        var persPosit = new MarkerOptions(); //create marker: indicate person marker
                        persPosit.SetPosition(new LatLng(latitude, longitude));
                        persPosit.SetTitle(persMark[1]);

                        _map.AddMarker(persPosit);
                        // Keeping this options object lets the show-marker item zoom back to it
                        // and lets CreateMarker reuse it.
                        marker = persPosit; //global marker
                        ZoomPlace(marker);
                    }

                    // A long press only opens the naming dialog; the marker is made once a name is
                    // given.
                    _map.MapLongClick += (sender, e) =>
                    {
                        CreateMarkerDialog(e.Point);
                    };
                }
            }
        }

        private void HandleIntent(Intent intent)
        {
            // A search action brings typed text under "query" and runs loader 0, and a view action
            // brings a key under "intent_extra_data_key" and runs loader 1 for details.
            if (intent.Action.Equals("android.intent.action.SEARCH"))
            {
                DoSearch(intent.GetStringExtra("query"));
            }
            else if (intent.Action.Equals("android.intent.action.VIEW"))
            {
                GetPlace(intent.GetStringExtra("intent_extra_data_key"));
            }
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            // Replacing Intent makes later reads of extras through Intent use the newest intent
            // and not the one that started the screen.
            Intent = intent;
            HandleIntent(intent);
        }

        private void DoSearch(string query)
        {
            var bundle = new Bundle();
            bundle.PutString("query", query);
            // RestartLoader drops any earlier query held under the same id, so each search runs
            // again; id 0 picks SEARCH_URI in OnCreateLoader.
            LoaderManager.RestartLoader(0, bundle, this);
        }

        private void GetPlace(string query)
        {
            var bundle = new Bundle();
            bundle.PutString("query", query);
            LoaderManager.RestartLoader(1, bundle, this);
        }

        private int PersonId
        {
            get
            {
                return Intent.GetIntExtra("person_id", 0);
            }
        }

        private Person CurrentPerson
        {
            get
            {
                return PersonManager.GetPerson(PersonId);
            }
        }

        #region Implementation of LoaderCallbacks
        // The id picks the provider URI, and the query text goes in as the only selection
        // argument; any other id gives a null loader.
        Android.Content.Loader LoaderManager.ILoaderCallbacks.OnCreateLoader(int id, Bundle query)
        {
            CursorLoader cl = null;
            if (id == 0)
            {
                cl = new CursorLoader(BaseContext, PlaceProvider.SEARCH_URI, null, null, new[] { query.GetString("query") }, null);
            }
            else if (id == 1)
            {
                cl = new CursorLoader(BaseContext, PlaceProvider.DETAILS_URI, null, null, new[] { query.GetString("query") }, null);

            }
            return cl;
        }

        void LoaderManager.ILoaderCallbacks.OnLoadFinished(Android.Content.Loader loader, Java.Lang.Object c)
        {
            var cursor = (CrossProcessCursorWrapper)c;
            // Only a result with exactly one row is drawn, so no rows or several rows leave the
            // map and the current result as they were.
            if (cursor.Count == 1)
            {
                ShowLocations(cursor);
            }
        }

        void LoaderManager.ILoaderCallbacks.OnLoaderReset(Android.Content.Loader loader)
        {
        }
        #endregion

        // Each row is read as column 0 for the name and columns 1 and 2 for latitude and
        // longitude, parsed in the current culture; each row replaces marker and resends the
        // result, and the camera pans to the last row without changing the zoom.
        private void ShowLocations(CrossProcessCursorWrapper c)
        {
            LatLng pos = null;
            _map.Clear();
            c.MoveToPosition(-1);
            while (c.MoveToNext())
            {
                marker = new MarkerOptions();//create marker: moving marker
                pos = new LatLng(double.Parse(c.GetString(1)), double.Parse(c.GetString(2)));
                marker.SetPosition(pos);
                marker.SetTitle(c.GetString(0));

                _map.AddMarker(marker);
                SendCoord();
            }
            if (pos != null)
            {
                var update = CameraUpdateFactory.NewLatLng(pos);
                _map.AnimateCamera(update);
            }
        }

        // Creation or moving marker
        private void CreateMarker(string name, LatLng location)
        {
            // The existing options object is reused and its position and title are overwritten, so
            // marker always describes what is shown.
            marker = marker != null ? marker : new MarkerOptions();

            // Clearing first also removes the saved-place marker, so at most one marker is ever on
            // the map.
            _map.Clear();
            marker.SetPosition(location);
            marker.SetTitle(name);
            
            _map.AddMarker(marker);
            // The result is rewritten on every change, so leaving by Back or Home still returns
            // the latest marker.
            SendCoord();
        }

        protected void CreateMarkerDialog(LatLng location)
        {
            var alert = new AlertDialog.Builder(this)
                .SetTitle(GetString(Resource.String.nameMarker));
            var input = new EditText(this)
            {
                Text = ""
            };
            input.SetTextColor(Color.Black);
            alert.SetView(input);
            // The dialog closes after either button; an empty name only shows a toast and no
            // marker is made.
            alert.SetPositiveButton(GetString(Resource.String.saveAs), (sender, args) =>
                {
                    if (!String.IsNullOrEmpty(input.Text))
                    {
                        CreateMarker(input.Text, location);
                        alert.Dispose();
                    }
                    else
                    {
                        Toast.MakeText(this, Resource.String.marker_name, ToastLength.Long).Show();
                    }
                });
            alert.SetNegativeButton(GetString(Resource.String.cancel), (IDialogInterfaceOnClickListener)null);
            alert.Show();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater inflater = this.MenuInflater;
            inflater.Inflate(Resource.Menu.Maps, menu);
            return true;
        }

        private void ZoomPlace(MarkerOptions marker)
        {
            // The camera centres on the marker at zoom level 7 with bearing 0, so north points up.
            var newMarkerMapPosit = CameraPosition.InvokeBuilder();
            newMarkerMapPosit.Target(marker.Position);
            newMarkerMapPosit.Zoom(7);
            newMarkerMapPosit.Bearing(0);
            CameraPosition cameraPosition = newMarkerMapPosit.Build();
            _map.AnimateCamera(CameraUpdateFactory.NewCameraPosition(cameraPosition));
        }

        private void SendCoord()
        {
            var returnIntent = new Intent(); //data to send back to Activity: marker position
            // The position text and the title are joined with "&&", the same separator
            // SetupMapIfNeeded splits on when the place is shown again.
            returnIntent.PutExtra("coord", $"{marker.Position.ToString()}&&{marker.Title}");
            // When this activity runs inside a parent activity, the result is set on the parent so
            // that it reaches the caller.
            if (Parent != null)
            {
                Parent.SetResult(Result.Ok, returnIntent);
            }
            else
            {
                SetResult(Result.Ok, returnIntent);
            }
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    return true;
                case Resource.Id.action_search:
                    OnSearchRequested();
                    return true;
                case Resource.Id.action_clear:
                    var returnIntent = new Intent(); //create empty data to send back to Activity
                    // An empty "coord" tells the caller to clear the place, which the caller can
                    // tell apart from a "coord" that holds coordinates.
                    returnIntent.PutExtra("coord", string.Empty);
                    if (Parent != null)
                    {
                        Parent.SetResult(Result.Ok, returnIntent);
                    }
                    else
                    {
                        SetResult(Result.Ok, returnIntent);
                    }
                    Finish();
                    return true;
                case Resource.Id.action_showmarker:
                    // marker is null until a saved place was drawn or a marker was made, so a
                    // toast asks the user to make one first.
                    if (marker != null)
                    {
                        ZoomPlace(marker);
                        return true;
                    }
                    else
                    {
                        Toast.MakeText(this, Resource.String.create_marker, ToastLength.Long).Show();
                        return true;
                    }

                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
    }
}
