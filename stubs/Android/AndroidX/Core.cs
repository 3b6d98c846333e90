// Stand-in for AndroidX.Core (App, Content, Content.PM, Location, View, Widget) of Xamarin.AndroidX.Core, written for the myDepartures app on the stand-in phone; not the real library.
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.Util;
using Android.Widget;

namespace AndroidX.Core.Content
{
    public partial class ContextCompat : Java.Lang.Object
    {
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id, context.Theme);

        public static Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id, context.Theme);

        public static Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);
    }
}

namespace AndroidX.Core.Content.PM
{
    public partial class PackageInfoCompat : Java.Lang.Object
    {
        public static long GetLongVersionCode(PackageInfo info) => info.LongVersionCode;
    }
}

namespace AndroidX.Core.App
{
    public partial class ActivityCompat : AndroidX.Core.Content.ContextCompat
    {
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode)
        {
            // Null or empty names in permissions go on unchecked here; ActivityCompat on Android
            // throws IllegalArgumentException for them.
            activity.RequestPermissions(permissions, requestCode);
        }
    }

    // Work handed to a service; the phone makes the named service and runs OnHandleWork off the UI thread.
    public abstract partial class JobIntentService : Service
    {
        protected internal abstract void OnHandleWork(Intent intent);

        public static void EnqueueWork(Context context, ComponentName component, int jobId, Intent work)
        {
            // A null work intent goes on to the host unchecked; JobIntentService on Android throws
            // IllegalArgumentException for it.
            HostEnqueueWork(context, component, jobId, work);
        }

        static partial void HostEnqueueWork(Context context, ComponentName component, int jobId, Intent work);
    }
}

namespace AndroidX.Core.Location
{
    public partial class LocationManagerCompat : Java.Lang.Object
    {
        public static bool IsLocationEnabled(LocationManager locationManager) => locationManager.IsLocationEnabled;
    }
}

namespace AndroidX.Core.View
{
    public partial class GravityCompat : Java.Lang.Object
    {
        public const int Start = 8388611;
    }
}

namespace AndroidX.Core.Widget
{
    public partial class NestedScrollView : FrameLayout
    {
        public NestedScrollView(Context context)
            : base(context)
        {
        }
    }
}
