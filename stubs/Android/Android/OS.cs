// Stand-in for Android.OS (Mono.Android), written for the myDepartures app on the stand-in phone; not the real library.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.Runtime;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        M = 23,
        N = 24,
        O = 26,
        OMr1 = 27,
        P = 28,
        Q = 29,
        R = 30
    }

    public static partial class Build
    {
        public static partial class VERSION
        {
            // The phone's Android version.
            public static BuildVersionCodes SdkInt { get; internal set; } = BuildVersionCodes.R;
        }
    }

    public partial interface IBinder : IJavaObject
    {
    }

    public partial class Binder : Java.Lang.Object, IBinder
    {
    }

    public partial class Looper : Java.Lang.Object
    {
    }

    // Key/value storage like Android's Bundle.
    public partial class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values;

        public Bundle()
        {
            values = new Dictionary<string, object>();
        }

        public Bundle(Bundle b)
        {
            values = new Dictionary<string, object>(b.values);
        }

        public bool ContainsKey(string key) => values.ContainsKey(key);

        public ICollection<string> KeySet() => values.Keys;

        public object Get(string key) => values.TryGetValue(key, out var value) ? value : null;

        internal void Put(string key, object value)
        {
            values[key] = value;
        }

        T Read<T>(string key, T defaultValue) => values.TryGetValue(key, out var value) && value is T typed ? typed : defaultValue;

        public bool GetBoolean(string key) => Read(key, false);

        public double GetDouble(string key) => Read(key, 0d);

        public int GetInt(string key, int defaultValue) => Read(key, defaultValue);

        public string GetString(string key, string defaultValue) => Read(key, defaultValue);

        public void PutBoolean(string key, bool value) => Put(key, value);

        public void PutDouble(string key, double value) => Put(key, value);

        public void PutInt(string key, int value) => Put(key, value);

        public void PutString(string key, string value) => Put(key, value);
    }

    // Posts work to the thread (SynchronizationContext) it was made on, as a Handler posts to its Looper.
    public partial class Handler : Java.Lang.Object
    {
        /// <summary>
        /// The context is captured once, when the Handler is constructed, so it posts to the thread
        /// it was made on.
        /// </summary>
        readonly SynchronizationContext context = SynchronizationContext.Current;

        public bool Post(Action action)
        {
            // When the creating thread has no SynchronizationContext, work goes to the thread
            // pool, where Android's Handler() constructor throws on a thread without a Looper.
            if (context == null)
            {
                ThreadPool.QueueUserWorkItem(_ => action());
            }
            else
            {
                context.Post(_ => action(), null);
            }
            // Post always reports success, even in cases where Android returns false, such as when
            // the looper is quitting.
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            if (context is Android.Phone.UiThread ui)
            {
                ui.PostDelayed(action, delayMillis);
                return true;
            }
            Task.Delay(TimeSpan.FromMilliseconds(Math.Max(0, delayMillis))).ContinueWith(_ => Post(action), TaskScheduler.Default);
            return true;
        }
    }
}
