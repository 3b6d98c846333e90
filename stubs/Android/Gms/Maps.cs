// Stand-in for Google Maps (Android.Gms.Maps, Android.Gms.Maps.Model; Xamarin.GooglePlayServices.Maps), written for the myDepartures app on the stand-in phone; not the real library.
// The map holds its camera and markers; the phone shows them and reports taps with PerformMapClick.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Gms.Maps.Model;
using Android.Runtime;
using FragmentX = AndroidX.Fragment.App.Fragment;

namespace Android.Gms.Maps
{
    public partial class CameraUpdate : Java.Lang.Object
    {
        internal CameraUpdate(LatLng target, float zoom)
        {
            Target = target;
            Zoom = zoom;
        }

        internal LatLng Target { get; }

        internal float Zoom { get; }
    }

    public partial class CameraUpdateFactory : Java.Lang.Object
    {
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate(latLng, zoom);
    }

    public partial class GoogleMap : Java.Lang.Object
    {
        readonly List<Marker> markers = new List<Marker>();

        public LatLng CameraTarget { get; private set; }

        public float CameraZoom { get; private set; }

        public IReadOnlyList<Marker> Markers => markers;

        public event EventHandler<MapClickEventArgs> MapClick;

        public void MoveCamera(CameraUpdate update)
        {
            // Target and zoom are stored as given; the real map clamps the zoom to the range it
            // supports.
            CameraTarget = update.Target;
            CameraZoom = update.Zoom;
        }

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker { Position = options.Position };
            markers.Add(marker);
            return marker;
        }

        // What a tap on the map does.
        public void PerformMapClick(LatLng point)
        {
            MapClick?.Invoke(this, new MapClickEventArgs(point));
        }

        public partial class MapClickEventArgs : EventArgs
        {
            public MapClickEventArgs(LatLng point)
            {
                Point = point;
            }

            public LatLng Point { get; }
        }
    }

    public partial interface IOnMapReadyCallback : IJavaObject
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public partial class SupportMapFragment : FragmentX
    {
        public GoogleMap Map { get; } = new GoogleMap();

        // The map is ready at once; the callback runs later on the UI thread, as on Android.
        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            var context = SynchronizationContext.Current;
            if (context == null)
            {
                callback.OnMapReady(Map);
            }
            else
            {
                context.Post(_ => callback.OnMapReady(Map), null);
            }
        }
    }
}

namespace Android.Gms.Maps.Model
{
    public partial class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude)
        {
            // Values are kept as given. The real LatLng clamps latitude to -90..90 and wraps
            // longitude into -180..180, so a longitude of 200 becomes -160 there but stays 200
            // here.
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public override string ToString() =>
            FormattableString.Invariant($"lat/lng: ({Latitude},{Longitude})");
    }

    public partial class Marker : Java.Lang.Object
    {
        public LatLng Position { get; set; }
    }

    public partial class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }

        public MarkerOptions SetPosition(LatLng latlng)
        {
            Position = latlng;
            return this;
        }
    }
}
