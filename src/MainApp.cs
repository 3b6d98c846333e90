/*
 * Application entry point that starts App Center analytics and crash reporting, then applies the
 * saved theme choice to AppCompat's night mode before any activity is created.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using AndroidX.AppCompat.App;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;

namespace myDepartures
{
    [Application(Name = "com.tom.myDepartures.MainApp")]
    public class MainApp : Android.App.Application
    {
        public MainApp(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();

            // App Center is started first, so later Crashes and Analytics calls in the app go
            // through a running SDK.
            AppCenter.Start("APPCENTER_APP_SECRET", typeof(Analytics), typeof(Crashes));

            var themeStr = DarkThemeHelper.GetAppTheme();
            // The stored value "0" selects light, "1" dark and "2" follow-the-system. Any other
            // value leaves the default night mode unchanged and saves nothing.
            if (themeStr == "0")
            {
                AppCompatDelegate.DefaultNightMode = AppCompatDelegate.ModeNightNo;
                DataStoreHelper.SaveValue("AppThemeStr", themeStr.ToString());
            }
            if (themeStr == "1")
            {
                AppCompatDelegate.DefaultNightMode = AppCompatDelegate.ModeNightYes;
                DataStoreHelper.SaveValue("AppThemeStr", themeStr.ToString());
            }
            if (themeStr == "2")
            {
                AppCompatDelegate.DefaultNightMode = AppCompatDelegate.ModeNightFollowSystem;
                DataStoreHelper.SaveValue("AppThemeStr", themeStr.ToString());
            }
        }
    }
}
