// Stand-in for the Android root namespace (Android.Manifest, Android.Resource of Mono.Android), written for the myDepartures app on the stand-in phone; not the real library.
namespace Android
{
    public static partial class Manifest
    {
        public static partial class Permission
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
        }
    }

    // Android's own resource ids (android.R).
    public partial class Resource
    {
        public partial class Id
        {
            public const int Home = 0x0102002c;
        }

        public partial class Drawable
        {
            public const int IcMenuMylocation = 0x01080061;
            public const int StatSysWarning = 0x0108008a;
        }
    }
}
