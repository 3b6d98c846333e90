/*
 * Shows a Google map used to display or pick a stop location. Its arguments give a start point, a
 * type ("departure" or "arrival") and a readOnly flag. OnMapReady centres on the given point with
 * a marker, or else on the user's location, asking for fine-location permission first when it is
 * missing. Outside read-only mode a map tap moves the single marker and writes "lat,lon" into the
 * matching search string of TmpWidgetData. The user's location comes from the view model's cached
 * value when it is under five minutes old, or otherwise from a single location update that also
 * refreshes that cache.
 */
using Android;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.Core.Location;
using AndroidX.Fragment.App;
using Google.Android.Material.Dialog;
using Microsoft.AppCenter.Crashes;
using myDepartures.Model;
using myDepartures.ViewModel;
using Plugin.CurrentActivity;
using System;
using System.Globalization;

namespace myDepartures.Fragments
{
    public class MapFragment : Fragment, IOnMapReadyCallback, ILocationListener
    {
        private SupportMapFragment mapFragment;
        private RelativeLayout progressBarLayout;
        /// <summary>
        /// Request code checked in OnRequestPermissionsResult to recognise this fragment's
        /// permission request.
        /// </summary>
        private const int MY_PERMISSIONS_REQUEST_FINELOCATION = 1;
        private GoogleMap googleMap;
        private Marker stopMarker;
        /// <summary>
        /// lat and lon stay 0 when no coordinates are passed, and OnMapReady treats that as "no
        /// stop location".
        /// </summary>
        private double lat;
        private double lon;
        private string type;
        /// <summary>
        /// When true, no map-click handler is added, so the marker cannot be moved.
        /// </summary>
        private bool readOnly;

        public MainViewModel Vm => App.Locator.MainVM;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // With no arguments all four fields keep their defaults.
            var bundle = Arguments;

            if (bundle != null)
            {
                lat = bundle.GetDouble("lat");
                lon = bundle.GetDouble("lon");
                type = bundle.GetString("type", string.Empty);
                readOnly = bundle.GetBoolean("readOnly");
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.map_page, null);

            // The map fragment is looked up in the child fragment manager; GetMapAsync calls
            // OnMapReady later, once the map can be used.
            mapFragment = ChildFragmentManager.FindFragmentById(Resource.Id.map).JavaCast<SupportMapFragment>();
            mapFragment.GetMapAsync(this);

            progressBarLayout = view.FindViewById<RelativeLayout>(Resource.Id.progressBarLayout);

            return view;
        }

        /// <summary>
        /// Before OnMapReady googleMap is still null, and OnMapReady adds the click handler itself;
        /// on later resumes it is added here after OnPause removed it.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            if (googleMap != null && !readOnly)
            {
                googleMap.MapClick += GoogleMap_MapClick;
            }
        }

        public override void OnPause()
        {
            if (googleMap != null)
            {
                googleMap.MapClick -= GoogleMap_MapClick;
            }

            base.OnPause();
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
        }

        public void OnMapReady(GoogleMap googleMap)
        {
            this.googleMap = googleMap;

            if (googleMap != null && !readOnly)
            {
                googleMap.MapClick += GoogleMap_MapClick;
            }

            // Both coordinates must be nonzero; a point with only one of them at 0 is treated as
            // no location. The camera zooms to level 17 and the method returns without asking for
            // the user's location.
            if (lat != 0 & lon != 0) //Stop location
            {
                LatLng latLng = new LatLng(lat, lon);

                this.googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(latLng, 17));

                PlaceMarker(latLng);

                return;
            }
            
            // Without permission an explanation dialog is shown first; its OK button makes the
            // system request, whose result arrives in OnRequestPermissionsResult.
            if (ContextCompat.CheckSelfPermission(Activity, Manifest.Permission.AccessFineLocation) != Android.Content.PM.Permission.Granted)
            {
                EventHandler<Android.Content.DialogClickEventArgs> handler = null;

                handler = (_sender, _e) =>
                {
                    RequestPermissions(new String[] { Manifest.Permission.AccessFineLocation }, MY_PERMISSIONS_REQUEST_FINELOCATION);
                    DataStoreHelper.SaveValue("RequestPermissionsPassed", true);
                };

                var builder = new MaterialAlertDialogBuilder(Context, Resource.Style.MaterialAlertDialog);

                var alert = builder.SetTitle(Resource.String.MyLocationPermissionTitle)
                            .SetMessage(Resource.String.ActionGallery_Permission)
                            .SetPositiveButton("Ok", handler)
                            .SetIcon(Android.Resource.Drawable.IcMenuMylocation)
                            .Create();

                alert.SetCanceledOnTouchOutside(false);
                alert.Show();
            }
            else
            {
                // A cached location is reused if younger than five minutes: a fix 3 minutes old
                // centres the map at once, one 6 minutes old triggers a new request.
                if (Vm.UserLocation != null && DateTime.Now - Vm.UserLocationTimestamp < TimeSpan.FromMinutes(5))
                {
                    LatLng latLng = new LatLng(Vm.UserLocation.Latitude, Vm.UserLocation.Longitude);

                    this.googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(latLng, 17));
                }
                else
                {
                    locationRequest();
                }
            }
        }

        /// <summary>
        /// Coordinates are written with the invariant culture, so the decimal separator is always a
        /// point, for example "48.5,16.25".
        /// </summary>
        private void GoogleMap_MapClick(object sender, GoogleMap.MapClickEventArgs e)
        {
            LatLng point = new LatLng(e.Point.Latitude, e.Point.Longitude);

            PlaceMarker(point);

            if (type == "departure")
            {
                Vm.TmpWidgetData.SearchStringDeparture = point.Latitude.ToString(CultureInfo.InvariantCulture) + "," + point.Longitude.ToString(CultureInfo.InvariantCulture);
            }

            if (type == "arrival")
            {
                Vm.TmpWidgetData.SearchStringArrival = point.Latitude.ToString(CultureInfo.InvariantCulture) + "," + point.Longitude.ToString(CultureInfo.InvariantCulture);
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            if (requestCode == MY_PERMISSIONS_REQUEST_FINELOCATION)
            {
                // Only one permission is requested, so the first result decides; when it is denied
                // the map keeps its default view.
                if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                {
                    locationRequest();
                }
            }

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Centres the map on the new fix and caches it with a timestamp for the five-minute reuse.
        /// The progress overlay is hidden even when the location is null.
        /// </summary>
        public void OnLocationChanged(Android.Locations.Location location)
        {
            if (location != null)
            {
                LatLng latLng = new LatLng(location.Latitude, location.Longitude);

                googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(latLng, 17));

                Vm.UserLocation = latLng;
                Vm.UserLocationTimestamp = DateTime.Now;
            }

            progressBarLayout.Visibility = ViewStates.Invisible;
        }

        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {
        }

        /// <summary>
        /// Keeps a single marker: the first call adds it and later calls only move it.
        /// </summary>
        private void PlaceMarker(LatLng position)
        {
            if (stopMarker == null)
            {
                MarkerOptions options = new MarkerOptions();
                options.SetPosition(position);
                stopMarker = googleMap.AddMarker(options);
            }
            else
            {
                stopMarker.Position = position;
            }
        }

        /// <summary>
        /// When checking the location setting throws, the error is reported and location counts as
        /// off. When it is off nothing is requested and no progress is shown.
        /// </summary>
        private void locationRequest()
        {
            LocationManager locationManager = (LocationManager)Context.GetSystemService(Context.LocationService);

            bool isLocationEnabled = false;

            try
            {
                isLocationEnabled = LocationManagerCompat.IsLocationEnabled(locationManager);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            if (isLocationEnabled)
            {
                Criteria criteria = new Criteria
                {
                    Accuracy = Accuracy.Fine,
                    PowerRequirement = Power.High,
                    SpeedAccuracy = Accuracy.Low
                };

                // Asks for one fine, high-power fix; with a null looper the callback arrives on
                // the calling thread's looper.
                locationManager.RequestSingleUpdate(criteria, this, null);

                progressBarLayout.Visibility = ViewStates.Visible;
            }
        }
    }
}
