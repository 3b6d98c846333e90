/*
 * Drives home-screen widgets that show departure boards. The receiver reacts to widget broadcasts,
 * builds each widget's RemoteViews and hands refresh requests to a background job. The widget
 * configuration is a list of WidgetBaseData entries, matched to widgets by WidgetID. The receiver
 * keeps that list in a static field, while the job loads its own copy through DataStoreHelper and
 * saves it back. After saving, the job sets the ForceReloadConfigFile flag so that the next
 * broadcast reloads the static copy. Each widget's list view is bound to WidgetDeparturesService
 * for its rows, and tapping the update button broadcasts an UPDATE action that enqueues
 * GetTransportData.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using AndroidX.Core.App;
using AndroidX.Preference;

using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using myDepartures.Model;
using myDepartures.Model_HereAPI2;
using Newtonsoft.Json;
using Org.Json;
using Plugin.CurrentActivity;
using Plugin.InAppBilling;
using Xamarin.Essentials;

namespace myDepartures
{
    /// <summary>
    /// Registered as a widget provider that receives the standard update and delete broadcasts plus
    /// its own UPDATE action from the refresh button and an item-click action.
    /// </summary>
    [BroadcastReceiver(Name = "com.example.mydepartures.AppWidgetDepartures",
                        Label = "@string/departures",
                        Exported = true)]
    [IntentFilter(new[] { "android.appwidget.action.APPWIDGET_UPDATE", "android.appwidget.action.APPWIDGET_DELETED", "android.appwidget.action.UPDATE", "com.example.mydepartures.WIDGET_ITEM_CLICK"})]
    [MetaData("android.appwidget.provider", Resource = "@xml/appwidgetprovider_departures")]
    public class AppWidgetDepartures : AppWidgetProvider
    {
        // Shared across receiver instances for as long as the process lives, since each broadcast
        // gets a new receiver; it stays null until the first broadcast loads it.
        private static ObservableCollection<WidgetBaseData> myConfig;
        private HereApi hereApi = new HereApi();

        public override void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
        {
            // Without a loaded configuration there is nothing to bind, so no widget is touched;
            // OnReceive always assigns myConfig before it calls here.
            if (myConfig == null || appWidgetIds == null) return;

            appWidgetIds = appWidgetIds.OrderBy(x => x).ToArray();

            for (int i = 0; i < appWidgetIds.Count(); i++)
            {
                // Each widget gets a freshly built layout, then its list view is told to requery
                // WidgetDeparturesService so the rows reflect the latest stored boards.
                var update = UpdateWidgetLayout(context, appWidgetIds[i]);

                appWidgetManager?.UpdateAppWidget(appWidgetIds[i], update);
                appWidgetManager?.NotifyAppWidgetViewDataChanged(appWidgetIds[i], Resource.Id.listView);
            }
        }

        public override void OnReceive(Context context, Intent intent)
        {
            if (intent == null || string.IsNullOrEmpty(intent.Action)) return;

            var sharedPreferences = PreferenceManager.GetDefaultSharedPreferences(context);

            // 0 means the intent carried no single widget id; it is also the WidgetID given to
            // config entries whose widget was deleted.
            int appWidgetId = intent.GetIntExtra("appWidgetId", 0);
            int[] appWidgetIds = intent.GetIntArrayExtra("appWidgetIds") ?? new int[] { };

            // The stored configuration is reloaded when none is cached, on system update or delete
            // broadcasts, or when the job has flagged that it rewrote the file; the flag is
            // cleared right after a successful load.
            if (myConfig == null || intent.Action.Equals("android.appwidget.action.APPWIDGET_UPDATE") || intent.Action.Equals("android.appwidget.action.APPWIDGET_DELETED") || DataStoreHelper.LoadValueBool("ForceReloadConfigFile", false))
            {
                try
                {
                    myConfig = DataStoreHelper.LoadConfig();

                    DataStoreHelper.SaveValue("ForceReloadConfigFile", false);
                }
                catch (Exception ex)
                {
                    // If loading fails, the whole broadcast is dropped and any earlier cached copy
                    // stays in place.
                    Crashes.TrackError(ex);
                    return;
                }

            }
            // An empty list keeps the lookups below from failing when LoadConfig yields nothing.
            if (myConfig == null) myConfig = new ObservableCollection<WidgetBaseData>();

            var remoteViews = new RemoteViews(context.PackageName, Resource.Layout.AppWidgetDepartures);
            var widgetManager = AppWidgetManager.GetInstance(context);
            // Used to list every instance of this widget, all of which are rebuilt after boot.
            var widget = new ComponentName(context, Java.Lang.Class.FromType(typeof(AppWidgetDepartures)).Name);
            var widgetIds = widgetManager.GetAppWidgetIds(widget) ?? new int[] { };

            if (intent.Action.Equals("android.appwidget.action.APPWIDGET_UPDATE"))
            {
                Log.Info("BluetoothAudioWidget", "android.appwidget.action.APPWIDGET_UPDATE");

                // Some update broadcasts carry only the single appWidgetId extra, so it is wrapped
                // to give OnUpdate one id.
                if (appWidgetIds.Count() == 0 && appWidgetId != 0) appWidgetIds = new int[] { appWidgetId };

                OnUpdate(context, widgetManager, appWidgetIds);
            }

            if (intent.Action.Equals("android.intent.action.BOOT_COMPLETED"))
            {
                OnUpdate(context, widgetManager, widgetIds);
            }

            if (intent.Action.Equals("android.appwidget.action.APPWIDGET_DELETED"))
            {
                base.OnDeleted(context, appWidgetIds);

                Log.Info("BluetoothAudioWidget", "android.appwidget.action.APPWIDGET_DELETED");

                // The entry is kept but unbound by resetting WidgetID to 0, so no live widget
                // matches it while its settings stay stored.
                var data = myConfig.FirstOrDefault(x => x.WidgetID == appWidgetId);
                if (data != null)
                {
                    data.WidgetID = 0;

                    DataStoreHelper.SaveConfig(myConfig);
                }
            }

            if (intent.Action.Equals("android.appwidget.action.UPDATE"))
            {
                var data = myConfig.FirstOrDefault(x => x.WidgetID == appWidgetId);

                if (data != null)
                {
                    try
                    {
                        // Taps within 10 seconds of the last successful refresh are ignored. For
                        // example, a last update at 12:00:05 and a tap at 12:00:12 give 7 seconds,
                        // so no job is queued.
                        if (DateTime.Now - data.UpdateTime < TimeSpan.FromSeconds(10)) return;

                        var serviceName = new ComponentName(context, Java.Lang.Class.FromType(typeof(GetTransportData)).Name);

                        var i = new Intent();
                        i.SetAction(GetTransportData.ACTION);
                        i.PutExtra("appWidgetId", appWidgetId);

                        // JobIntentService needs the same job id, here 20, for all work enqueued
                        // to one service class.
                        GetTransportData.EnqueueWork(context, serviceName, 20, i);
                    }
                    catch (Exception ex)
                    {
                        Crashes.TrackError(ex);
                    }
                }
            }

            if (intent.Action.Equals("com.tom.mydepartures.WIDGET_ITEM_CLICK"))
            {
                // The clicked row's ID is saved under DetailPage_ID before MainActivity is
                // launched, so it is already stored when the activity starts.
                string id = intent.GetStringExtra("ID");

                DataStoreHelper.SaveValue("DetailPage_ID", id);

                Intent onClickIntent = new Intent(context, typeof(MainActivity));
                onClickIntent.AddFlags(ActivityFlags.SingleTop);

                // Request code appWidgetId with CancelCurrent replaces any earlier PendingIntent
                // for this widget; it is sent at once, and SingleTop reuses MainActivity if it is
                // already on top.
                PendingIntent pendingIntent = PendingIntent.GetActivity(context, appWidgetId, onClickIntent, PendingIntentFlags.CancelCurrent);
                pendingIntent.Send();
            }

            base.OnReceive(context, intent);
        }

        private RemoteViews UpdateWidgetLayout(Context context, int appWidgetId)
        {
            var sharedPreferences = PreferenceManager.GetDefaultSharedPreferences(Application.Context);

            var remote = new RemoteViews(context.PackageName, Resource.Layout.AppWidgetDepartures);
            // data is null when no config entry belongs to this widget; the name then shows empty
            // and the update time is left out.
            var data = myConfig.FirstOrDefault(x => x.WidgetID == appWidgetId);

            var svcIntent = new Intent(context, typeof(WidgetDeparturesService));

            svcIntent.SetPackage(context.PackageName);
            svcIntent.PutExtra("appWidgetId", appWidgetId);
            // Intent equality ignores extras, so the intent is encoded into its data URI to make
            // each widget's adapter intent distinct and keep widgets from sharing one list
            // adapter.
            svcIntent.SetData(Android.Net.Uri.Parse(svcIntent.ToUri(IntentUriType.AndroidAppScheme)));

            remote.SetRemoteAdapter(Resource.Id.listView, svcIntent);
            remote.SetTextViewText(Resource.Id.nameTXT, data?.Name);

            if (data != null) remote.SetTextViewText(Resource.Id.timeTXT, Application.Context.Resources.GetString(Resource.String.updates) + ": " + data?.UpdateTime.ToShortTimeString());

            // When these preferences are unset, the default 0 gives a transparent color and alpha
            // 0, which makes the background images invisible.
            remote.SetInt(Resource.Id.imageView2, "setColorFilter", new Color(DataStoreHelper.LoadValueInt("WidgetTitleBackgroundColor", 0)));
            remote.SetInt(Resource.Id.imageView2, "setImageAlpha", DataStoreHelper.LoadValueInt("WidgetTitleOpacity", 0));
            remote.SetInt(Resource.Id.imageView3, "setColorFilter", new Color(DataStoreHelper.LoadValueInt("WidgetBackgroundColor", 0)));
            remote.SetInt(Resource.Id.imageView3, "setImageAlpha", DataStoreHelper.LoadValueInt("WidgetBackgroundOpacity", 0));

            var clickIntent = new Intent(context, typeof(AppWidgetDepartures));
            clickIntent.SetAction("android.appwidget.action.UPDATE");
            clickIntent.PutExtra("appWidgetId", appWidgetId);

            // Using the widget id as the request code keeps one update PendingIntent per widget,
            // and UpdateCurrent refreshes its extras if it already exists.
            var clickPendingIntent = PendingIntent.GetBroadcast(context, appWidgetId, clickIntent, PendingIntentFlags.UpdateCurrent);

            remote.SetOnClickPendingIntent(Resource.Id.btnUpdate, clickPendingIntent);

            var clickIntentTemplate = new Intent(context, typeof(AppWidgetDepartures));
            // One template serves all list rows; whatever a row's fill-in intent adds, such as the
            // ID extra read in OnReceive, is merged in before the broadcast is sent.
            var clickPendingIntentTemplate = PendingIntent.GetBroadcast(context, 0, clickIntentTemplate, PendingIntentFlags.UpdateCurrent);

            remote.SetPendingIntentTemplate(Resource.Id.listView, clickPendingIntentTemplate);

            return remote;
        }

        // Background job that refreshes one widget: it shows the progress indicator, renews the
        // auth token when needed, fetches boards for the configured stops, saves the configuration
        // and redraws the widget.
        [Service(Name = "com.example.mydepartures.GetDeparturesData",
                    Exported = true,
                    Permission = "android.permission.BIND_JOB_SERVICE")]

        class GetTransportData : JobIntentService
        {
            public static string ACTION = "Get transport data";
            private HereApi hereApi = new HereApi();

            protected override void OnHandleWork(Intent intent)
            {
                var appWidgetManager = AppWidgetManager.GetInstance(Application.Context);
                var remoteViews = new RemoteViews(Application.Context.PackageName, Resource.Layout.AppWidgetDepartures);
                int appWidgetId = intent.GetIntExtra("appWidgetId", 0);
                // Loads its own copy instead of the receiver's static list and writes it back
                // below; with no entry for this widget nothing is fetched and the progress
                // indicator is never shown.
                var myConfig = DataStoreHelper.LoadConfig();
                var data = myConfig.FirstOrDefault(x => x.WidgetID == appWidgetId);
                if (data == null) return;

                string authToken = DataStoreHelper.LoadValueString("AuthToken");
                long authTokenExpIn = DataStoreHelper.LoadValueLong("AuthTokenExpIn", 0L);

                // The async work is waited on because the job counts as finished once OnHandleWork
                // returns.
                Task.Run(async () =>
                {
                    try
                    {
                        remoteViews.SetViewVisibility(Resource.Id.progress, ViewStates.Visible);
                        appWidgetManager.PartiallyUpdateAppWidget(data.WidgetID, remoteViews);

                        // A token is requested when none is stored or the stored expiry has
                        // passed; if authorization fails, the old or empty token is still used
                        // below.
                        if (string.IsNullOrEmpty(authToken) || DateTimeOffset.Now.ToUnixTimeSeconds() > authTokenExpIn)
                        {
                            AuthResponse authResponse = null;

                            authResponse = await hereApi.Authorization();

                            if (authResponse != null && !string.IsNullOrEmpty(authResponse.Access_token))
                            {
                                DataStoreHelper.SaveValue("AuthToken", authResponse.Access_token);
                                // Expiry is stored 300 seconds early. A token issued at Unix time
                                // 1000 with Expires_in 3600 counts as expired after 4300, before
                                // its real end at 4600.
                                DataStoreHelper.SaveValue("AuthTokenExpIn", DateTimeOffset.Now.ToUnixTimeSeconds() + authResponse.Expires_in - 300);

                                authToken = authResponse.Access_token;
                            }
                        }

                        CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
                        // The departures request gets a 5-second limit counted from this point.
                        cancellationTokenSource.CancelAfter(5000);

                        // Only departure entries are fetched; other WidgetBaseData kinds just show
                        // and then hide the progress indicator.
                        if (data is WidgetDeparturesData item)
                        {
                            try
                            {
                                NextDepartureResponse newDepartures = null;

                                newDepartures = await hereApi.GetNextDepartures(item.StopIds, authToken, cancellationTokenSource.Token);

                                // Boards and UpdateTime change only on a non-null response, so a
                                // failed fetch keeps the old rows and the old time shown, though
                                // the config is still saved.
                                if (newDepartures != null && newDepartures.boards != null)
                                {
                                    item.Boards.Clear();

                                    newDepartures.boards.ForEach(x => item.Boards.Add(x));

                                    data.UpdateTime = DateTime.Now;
                                }

                                DataStoreHelper.SaveConfig(myConfig);
                                // Tells the receiver to reload its static configuration on the
                                // next broadcast, since that copy does not see this save.
                                DataStoreHelper.SaveValue("ForceReloadConfigFile", true);

                                remoteViews.SetTextViewText(Resource.Id.timeTXT, Application.Context.Resources.GetString(Resource.String.updates) + ": " + data?.UpdateTime.ToShortTimeString());

                                appWidgetManager.PartiallyUpdateAppWidget(appWidgetId, remoteViews);
                                appWidgetManager.NotifyAppWidgetViewDataChanged(appWidgetId, Resource.Id.listView);
                            }
                            catch (Exception ex)
                            {
                                Crashes.TrackError(ex);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Crashes.TrackError(ex);
                    }
                    finally
                    {
                        // Runs after success or failure, so the progress indicator never stays
                        // visible; data is non-null here because of the earlier return.
                        remoteViews.SetViewVisibility(Resource.Id.progress, ViewStates.Gone);
                        appWidgetManager.PartiallyUpdateAppWidget(data.WidgetID, remoteViews);
                    }
                }).Wait();
            }
        }
    }

}
