/*
 * Returns the stored app theme setting as a string, defaulting to "2" when none is saved.
 */
using Android.OS;
using Android.Preferences;
using AndroidX.AppCompat.App;
using Xamarin.Essentials;

namespace myDepartures
{
    public static class DarkThemeHelper
    {
        public static string GetAppTheme()
        {
            var theme = DataStoreHelper.LoadValueString("AppThemeStr");
            if (string.IsNullOrEmpty(theme))
                theme = "2";

            // Before Android 10 the value "2" is replaced by "0".
            if (theme == "2" && Build.VERSION.SdkInt < BuildVersionCodes.Q)
                theme = "0";

            return theme;
        }
    }
}
