/*
 * Configuration screen opened when a widget is placed. It reads the widget ID and passes the
 * hosted MainPageConfigActivity fragment that ID and a widget kind, 1 or 2, chosen from the
 * provider's class name. On each resume it reloads the shared configuration and reports a crash
 * from the previous session.
 */
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using myDepartures.Fragments;
using myDepartures.ViewModel;
using Plugin.CurrentActivity;
using System;

namespace myDepartures
{
    [Activity(Label = "configActivity", Name = "com.tom.mydepartures.ConfigActivity", Theme = "@style/AppTheme")]
    [IntentFilter(new string[] { "android.appwidget.action.APPWIDGET_CONFIGURE" })]
    public class ConfigActivity : AppCompatActivity
    {
        public MainViewModel Vm => App.Locator.MainVM;

        int appWidgetId;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.configactivity_layout);
            // Setting Canceled first means leaving the screen early abandons the widget placement;
            // an ID below 1 stops here with no fragment loaded.
            SetResult(Result.Canceled);

            var extras = this.Intent.Extras;
            if (extras != null)
            {
                appWidgetId = extras.GetInt("appWidgetId", 0);
            }

            if (appWidgetId < 1)
                return;

            var resultValue = new Intent();
            resultValue.PutExtra("appWidgetId", appWidgetId);
            // The result now carries the widget ID, as the widget host expects, but stays
            // Canceled; the fragment receives the ID under WidgetID.
            SetResult(Result.Canceled, resultValue);

            var frag = new MainPageConfigActivity();
            var args = new Bundle();
            args.PutInt("WidgetID", appWidgetId);

            AppWidgetManager gm = AppWidgetManager.GetInstance(Android.App.Application.Context);
            AppWidgetProviderInfo appWidgetInfo = gm.GetAppWidgetInfo(appWidgetId);
            if (appWidgetInfo.Provider.ClassName == "com.example.mydepartures.AppWidgetDepartures")
                args.PutInt("type", 1);

            if (appWidgetInfo.Provider.ClassName == "com.tom.mydepartures.AppWidgetRoutes")
                args.PutInt("type", 2);

            var transaction = this.SupportFragmentManager.BeginTransaction();
            frag.Arguments = args;
            transaction.Replace(Resource.Id.fg_config, frag);
            transaction.Commit();
        }

        protected override async void OnResume()
        {
            base.OnResume();

            Vm.LoadConfigFile();

            // A crash from the previous session is sent again as a tracked error with its stack
            // trace.
            if (await Microsoft.AppCenter.Crashes.Crashes.HasCrashedInLastSessionAsync())
            {
                var log = await Microsoft.AppCenter.Crashes.Crashes.GetLastSessionCrashReportAsync();
                if (log != null)
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(new Exception("Last session crashed: " + log.StackTrace));
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
        }
    }

}
