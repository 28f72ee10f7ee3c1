// Stand-in for Google Play Services Maps (Android.Gms.Maps and .Model): a map that keeps its
// markers and camera, shows them on the device's screen and takes long presses from it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Views;

namespace Android.Gms.Maps
{
    public class GoogleMap : Java.Lang.Object
    {
        public const int MapTypeNormal = 1;
        internal readonly List<Marker> Markers = new List<Marker>();
        internal LatLng Target;
        internal float Zoom = 2;

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(options.Position, options.Title);
            Markers.Add(marker);
            return marker;
        }

        public void Clear() { Markers.Clear(); }

        public void AnimateCamera(CameraUpdate update)
        {
            Target = update.Target;
            Zoom = update.Zoom ?? Zoom;
        }

        public event EventHandler<MapLongClickEventArgs> MapLongClick;

        internal void LongPress(LatLng point) { MapLongClick?.Invoke(this, new MapLongClickEventArgs(point)); }

        public class MapLongClickEventArgs : EventArgs
        {
            public MapLongClickEventArgs(LatLng point) { Point = point; }

            public LatLng Point { get; }
        }
    }

    public class GoogleMapOptions : Java.Lang.Object
    {
        public GoogleMapOptions InvokeMapType(int mapType) { return this; }

        public GoogleMapOptions InvokeZoomControlsEnabled(bool enabled) { return this; }

        public GoogleMapOptions InvokeCompassEnabled(bool enabled) { return this; }
    }

    public class MapFragment : Android.App.Fragment
    {
        public static MapFragment NewInstance(GoogleMapOptions options) { return new MapFragment(); }

        public GoogleMap Map { get; } = new GoogleMap();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return new MapSurface(Activity, Map);
        }
    }

    /// <summary>
    /// The view of the map: its camera and markers on the device's screen.
    /// </summary>
    internal class MapSurface : View
    {
        internal readonly GoogleMap Map;

        internal MapSurface(Context context, GoogleMap map) : base(context) { Map = map; }

        internal override string Describe()
        {
            return "camera " + (Map.Target == null ? "-" : Map.Target + " zoom " + Map.Zoom)
                + string.Concat(Map.Markers.Select(m => "; marker \"" + m.Title + "\" " + m.Position));
        }
    }

    public class CameraUpdate : Java.Lang.Object
    {
        internal LatLng Target;
        internal float? Zoom;
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLng(LatLng latLng) { return new CameraUpdate { Target = latLng }; }

        public static CameraUpdate NewCameraPosition(CameraPosition cameraPosition) { return new CameraUpdate { Target = cameraPosition.Target, Zoom = cameraPosition.Zoom }; }
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        static string Format(double d)
        {
            var s = d.ToString("R", CultureInfo.InvariantCulture);
            return s.Contains('.') || s.Contains('E') ? s : s + ".0";
        }

        public override string ToString() { return "lat/lng: (" + Format(Latitude) + "," + Format(Longitude) + ")"; }
    }

    public class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }

        public string Title { get; private set; }

        public MarkerOptions SetPosition(LatLng latlng) { Position = latlng; return this; }

        public MarkerOptions SetTitle(string title) { Title = title; return this; }
    }

    public class Marker : Java.Lang.Object
    {
        internal Marker(LatLng position, string title)
        {
            Position = position;
            Title = title;
        }

        public LatLng Position { get; }

        public string Title { get; }
    }

    public class CameraPosition : Java.Lang.Object
    {
        internal LatLng Target;
        internal float Zoom;

        public static Builder InvokeBuilder() { return new Builder(); }

        public class Builder : Java.Lang.Object
        {
            readonly CameraPosition position = new CameraPosition();

            public Builder Target(LatLng location) { position.Target = location; return this; }

            public Builder Zoom(float zoom) { position.Zoom = zoom; return this; }

            public Builder Bearing(float bearing) { return this; }

            public CameraPosition Build() { return position; }
        }
    }
}
