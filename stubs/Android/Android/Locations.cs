// Stand-in for Android.Locations (Mono.Android), written for the myDepartures app on the stand-in phone; not the real library.
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;

namespace Android.Locations
{
    public enum Accuracy
    {
        NoRequirement = 0,
        Fine = 1,
        Low = 1,
        Coarse = 2,
        Medium = 2,
        High = 3
    }

    public enum Power
    {
        NoRequirement = 0,
        Low = 1,
        Medium = 2,
        High = 3
    }

    public enum Availability
    {
        OutOfService = 0,
        TemporarilyUnavailable = 1,
        Available = 2
    }

    public partial class Criteria : Java.Lang.Object
    {
        public Accuracy Accuracy { get; set; }

        public Accuracy SpeedAccuracy { get; set; }

        public Power PowerRequirement { get; set; }
    }

    public partial class Location : Java.Lang.Object
    {
        public Location(string provider)
        {
            Provider = provider;
        }

        public string Provider { get; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public partial interface ILocationListener : IJavaObject
    {
        void OnLocationChanged(Location location);

        void OnProviderDisabled(string provider);

        void OnProviderEnabled(string provider);

        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    // Keeps the listeners waiting for one fix; the phone delivers its position to them.
    public partial class LocationManager : Java.Lang.Object
    {
        readonly List<ILocationListener> singleUpdates = new List<ILocationListener>();

        // The phone's location switch.
        public static bool LocationEnabled { get; set; } = true;

        /// <summary>
        /// The flag is static, so every LocationManager answers from the same switch.
        /// </summary>
        public bool IsLocationEnabled => LocationEnabled;

        public IReadOnlyList<ILocationListener> PendingSingleUpdates
        {
            get
            {
                lock (singleUpdates)
                {
                    return singleUpdates.ToArray();
                }
            }
        }

        /// <summary>
        /// The criteria and looper are ignored: listeners are called on the thread that runs
        /// DeliverLocation, not on the looper's thread as on Android.
        /// </summary>
        public virtual void RequestSingleUpdate(Criteria criteria, ILocationListener listener, Looper looper)
        {
            lock (singleUpdates)
            {
                singleUpdates.Add(listener);
            }
        }

        // Hands a fix to every listener waiting for one, and forgets them.
        public void DeliverLocation(Location location)
        {
            ILocationListener[] waiting;
            lock (singleUpdates)
            {
                waiting = singleUpdates.ToArray();
                singleUpdates.Clear();
            }
            foreach (var listener in waiting)
            {
                listener.OnLocationChanged(location);
            }
        }
    }
}
