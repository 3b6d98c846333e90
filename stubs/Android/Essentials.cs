// Stand-in for the parts of Xamarin.Essentials the app calls (Platform, AppInfo, Geolocation), written for the myDepartures app on the stand-in phone; not the real library.
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    public static partial class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle bundle)
        {
            CurrentActivity = activity;
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }

    public static partial class AppInfo
    {
        public static string PackageName => Application.Context?.PackageName;
    }

    public enum GeolocationAccuracy
    {
        Default = 0,
        Lowest = 1,
        Low = 2,
        Medium = 3,
        High = 4,
        Best = 5
    }

    public partial class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            DesiredAccuracy = accuracy;
            Timeout = timeout;
        }

        public GeolocationAccuracy DesiredAccuracy { get; }

        public TimeSpan Timeout { get; }
    }

    public partial class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public static partial class Geolocation
    {
        // Answers a position request from the phone's position; with none set there is no fix (null).
        public static Func<GeolocationRequest, CancellationToken, Task<Location>> LocationProvider { get; set; }

        // A request whose token is already cancelled ends at once with no fix, as the library's does.
        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken) =>
            (cancelToken.IsCancellationRequested ? null : LocationProvider?.Invoke(request, cancelToken)) ?? Task.FromResult<Location>(null);
    }
}
