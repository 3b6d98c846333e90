/*
 * Drives a home-screen widget that lists public-transport routes between two stops. OnReceive is
 * the single entry point: it loads the widget configuration into the static myConfig, then acts on
 * the intent action to redraw widgets, detach a deleted widget, queue a background refresh or open
 * the main activity for a tapped row. UpdateWidgetLayout builds each widget's views.
 * GetTransportData fetches routes from HereApi, saves them and sets ForceReloadConfigFile so the
 * receiver rereads the configuration on its next broadcast.
 */
using Android;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Content.Res;
using AndroidX.Core.App;
using AndroidX.Preference;
using GalaSoft.MvvmLight.Messaging;
using myDepartures.Model;
using myDepartures.Model_HereAPI2;
using Newtonsoft.Json;
using Plugin.CurrentActivity;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace myDepartures
{
    /// <summary>
    /// The filter lists the standard update and delete actions plus the custom refresh and
    /// row-click actions that OnReceive handles; Exported lets the widget host deliver them.
    /// </summary>
    [BroadcastReceiver(Name = "com.tom.mydepartures.AppWidgetRoutes",
         Label = "@string/routes",
         Exported = true)]
    [IntentFilter(new string[] { "android.appwidget.action.APPWIDGET_UPDATE",
                                 "android.appwidget.action.APPWIDGET_DELETED",
                                 "android.appwidget.action.UPDATE",
                                 "com.tom.mydepartures.WIDGET_ITEM_CLICK"})]
    [MetaData("android.appwidget.provider", Resource = "@xml/appwidgetprovider_routes")]
    public class AppWidgetRoutes : AppWidgetProvider
    {
        // Shared by all receiver instances in the process; it stays null until OnReceive loads it,
        // and OnUpdate and UpdateWidgetLayout read it without reloading.
        static ObservableCollection<WidgetBaseData> myConfig = null;

        // Redraws each given widget, but does nothing until myConfig is loaded, so callers go
        // through OnReceive first. IDs are sorted ascending so widgets are rebuilt in a stable
        // order, and after each layout update the list is told its data changed so its adapter
        // refills the rows.
        public override void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
        {
            if (myConfig == null || appWidgetIds == null)
                return;

            appWidgetIds = appWidgetIds.OrderBy(x => x).ToArray();
            for (int i = 0; i < appWidgetIds.Count(); i++)
            {
                int widgetId = appWidgetIds[i];
                var remoteViews = UpdateWidgetLayout(context, widgetId);
                appWidgetManager?.UpdateAppWidget(widgetId, remoteViews);
                appWidgetManager?.NotifyAppWidgetViewDataChanged(widgetId, Resource.Id.lv_widgetList);
            }
        }

        public override void OnReceive(Context context, Intent intent)
        {
            if (intent == null || string.IsNullOrEmpty(intent.Action))
                return;

            var prefs = PreferenceManager.GetDefaultSharedPreferences(context);

            // 0 serves as "no widget" here; the delete and refresh branches look up the
            // configuration entry by this single ID, while the array is only used for redrawing.
            var appWidgetId = intent.GetIntExtra("appWidgetId", 0);
            var appWidgetIds = intent.GetIntArrayExtra("appWidgetIds");
            if (appWidgetIds == null)
                appWidgetIds = new int[] { };

            // The configuration is reread on first use, on every system update or delete
            // broadcast, and whenever the background job has set ForceReloadConfigFile after
            // saving routes; the flag is cleared after a successful load. If loading throws, the
            // error is reported and the broadcast is abandoned, base handler included.
            if (myConfig == null || intent.Action.Equals("android.appwidget.action.APPWIDGET_UPDATE") || intent.Action.Equals("android.appwidget.action.APPWIDGET_DELETED") || DataStoreHelper.LoadValueBool("ForceReloadConfigFile", false))
            {
                try
                {
                    myConfig = DataStoreHelper.LoadConfig();
                    DataStoreHelper.SaveValue("ForceReloadConfigFile", false);
                }
                catch (Exception ex)
                {
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                    return;
                }
            }

            if (myConfig == null)
                myConfig = new ObservableCollection<WidgetBaseData>();

            RemoteViews remoteViews = new RemoteViews(context.PackageName, Resource.Layout.appwidgetroutes_layout);

            var widgetManager = AppWidgetManager.GetInstance(context);
            var cn = new ComponentName(context, Java.Lang.Class.FromType(typeof(AppWidgetRoutes)).Name);
            var allIds = widgetManager.GetAppWidgetIds(cn);
            if (allIds == null)
                allIds = new int[] { };

            if (intent.Action.Equals("android.appwidget.action.APPWIDGET_UPDATE"))
            {
                Log.Info("BluetoothAudioWidget", "android.appwidget.action.APPWIDGET_UPDATE");
                // An update broadcast naming one widget only through the single extra becomes a
                // one-element list; if neither extra is present, OnUpdate gets an empty array and
                // redraws nothing.
                if (appWidgetIds.Count() == 0 && appWidgetId != 0)
                    appWidgetIds = new int[] { appWidgetId };

                OnUpdate(context, widgetManager, appWidgetIds);
            }

            if (intent.Action.Equals("android.intent.action.BOOT_COMPLETED"))
            {
                OnUpdate(context, widgetManager, allIds);
            }

            if (intent.Action.Equals("android.appwidget.action.APPWIDGET_DELETED"))
            {
                base.OnDeleted(context, appWidgetIds);

                Log.Info("BluetoothAudioWidget", "android.appwidget.action.APPWIDGET_DELETED");

                // Setting WidgetID to 0 detaches the configuration entry from the removed widget
                // but keeps the entry itself in the saved configuration.
                var item = myConfig.FirstOrDefault(x => x.WidgetID == appWidgetId);
                if (item != null)
                {
                    item.WidgetID = 0;
                    DataStoreHelper.SaveConfig(myConfig);
                }
            }

            if (intent.Action.Equals("android.appwidget.action.UPDATE"))
            {
                var item = myConfig.FirstOrDefault(x => x.WidgetID == appWidgetId);
                if (item != null)
                {
                    try
                    {
                        // Refresh taps within ten seconds of the last successful fetch are
                        // ignored: routes saved at 12:00:05 and a tap at 12:00:12 give 7 s, so
                        // nothing is queued. This early return also skips base.OnReceive.
                        if (DateTime.Now - item.UpdateTime < TimeSpan.FromSeconds(10) )
                            return;

                        // The job is handed only the widget ID and loads the configuration itself.
                        ComponentName serviceComponent = new(context, Java.Lang.Class.FromType(typeof(GetTransportData)).Name);
                        Intent mainIntent = new();
                        mainIntent.SetAction(GetTransportData.ACTION);
                        mainIntent.PutExtra("appWidgetId", appWidgetId);
                        JobIntentService.EnqueueWork(context, serviceComponent, 20, mainIntent);
                    }
                    catch (Exception ex)
                    {
                        Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                    }
                }
            }

            if (intent.Action.Equals("com.tom.mydepartures.WIDGET_ITEM_CLICK"))
            {
                // The tapped row's ID is stored under DetailPage_ID before MainActivity is
                // started; SingleTop reuses a running top instance, and CancelCurrent discards an
                // earlier intent with the same request code.
                string id = intent.GetStringExtra("ID");
                DataStoreHelper.SaveValue("DetailPage_ID", id);

                var onClickIntent = new Intent(context, typeof(MainActivity));
                onClickIntent.AddFlags(ActivityFlags.SingleTop);

                PendingIntent pintent = PendingIntent.GetActivity(context, appWidgetId, onClickIntent, PendingIntentFlags.CancelCurrent);
                pintent.Send();
            }

            base.OnReceive(context, intent);
        }

        HereApi hereApi = new HereApi();

        // Background job that fetches fresh routes for one widget. It works on its own copy of the
        // configuration loaded from storage, not the receiver's static myConfig.
        [Service(Name = "com.tom.mydepartures.GetRouteData", Exported = true, Permission = "android.permission.BIND_JOB_SERVICE")]
        class GetTransportData : JobIntentService
        {
            public static string ACTION = "Get transport data";

            HereApi hereApi = new HereApi();

            /// <summary>
            /// The async work is blocked on with Wait, so the job completes only after the fetch,
            /// the save and the widget updates have finished.
            /// </summary>
            protected override void OnHandleWork(Intent intent)
            {
                var appWidgetManager = AppWidgetManager.GetInstance(Application.Context);
                var remoteViews = new RemoteViews(Application.Context.PackageName, Resource.Layout.appwidgetroutes_layout);
                var appWidgetId = intent.GetIntExtra("appWidgetId", 0);

                var myConfig = DataStoreHelper.LoadConfig();
                var data = myConfig.FirstOrDefault(x => x.WidgetID == appWidgetId);

                if (data == null)
                    return;

                string auth_token = DataStoreHelper.LoadValueString("AuthToken");
                long auth_time = DataStoreHelper.LoadValueLong("AuthTokenExpIn", 0);

                Task.Run(async () =>
                {
                    try
                    {
                        // The progress indicator is shown first and always hidden again in the
                        // finally block, even when authorization or the route request fails.
                        remoteViews.SetViewVisibility(Resource.Id.pb_load, ViewStates.Visible);
                        appWidgetManager.PartiallyUpdateAppWidget(data.WidgetID, remoteViews);

                        auth_token = DataStoreHelper.LoadValueString("AuthToken");
                        long auth_foo = DataStoreHelper.LoadValueLong("AuthTokenExpIn", 0);

                        if (string.IsNullOrEmpty(auth_token) || DateTimeOffset.Now.ToUnixTimeSeconds() > auth_foo)  // token ablaufdatum
                        {
                            var authResult = await hereApi.Authorization();

                            if (authResult != null && !string.IsNullOrEmpty(authResult.Access_token))
                            {
                                DataStoreHelper.SaveValue("AuthToken", authResult.Access_token);
                                // The stored expiry is set five minutes before the server's
                                // lifetime ends, so a token is renewed before it can lapse: for
                                // Expires_in of 3600 s it counts as expired 3300 s from now. If
                                // authorization yields no token, the previous token is still used.
                                DataStoreHelper.SaveValue("AuthTokenExpIn", DateTimeOffset.Now.ToUnixTimeSeconds() + authResult.Expires_in - (60 * 5));
                                auth_token = authResult.Access_token;
                            }
                        }

                        // The route request is cancelled after 5 seconds; a cancellation or
                        // failure lands in the inner catch, is reported, and leaves the saved
                        // routes unchanged.
                        var cts = new CancellationTokenSource();
                        cts.CancelAfter(5000);

                        try
                        {
                            var item = data as WidgetRouteData;
                            // Coordinates are formatted with the invariant culture so they always
                            // use a dot decimal separator, joined as "latitude,longitude".
                            var routesResult = await hereApi.GetTransitRoute(item.StopDepartureLocation.Location.Latitude.ToString(CultureInfo.InvariantCulture) + "," + item.StopDepartureLocation.Location.Longitude.ToString(CultureInfo.InvariantCulture),
                                                                            item.StopArrivalLocation.Location.Latitude.ToString(CultureInfo.InvariantCulture) + "," + item.StopArrivalLocation.Location.Longitude.ToString(CultureInfo.InvariantCulture),
                                                                            auth_token,
                                                                            cts.Token);

                            if (routesResult != null)
                            {
                                // Stored routes are replaced only when the response holds at least
                                // one route, so an empty result keeps the previous list.
                                if (routesResult.Routes?.Count > 0)
                                {
                                    item.Routes.Clear();
                                    routesResult.Routes.ForEach(x => item.Routes.Add(x));

                                    item.UpdateTime = DateTime.Now;
                                    // The configuration is saved before the flag is set, so a
                                    // receiver that sees the flag reloads the new routes.
                                    DataStoreHelper.SaveConfig(myConfig);
                                    DataStoreHelper.SaveValue("ForceReloadConfigFile", true);

                                    remoteViews.SetTextViewText(Resource.Id.tv_stand, Application.Context.Resources.GetString(Resource.String.StandCaption) + ": " + data?.UpdateTime.ToShortTimeString());
                                    appWidgetManager.PartiallyUpdateAppWidget(appWidgetId, remoteViews);
                                    appWidgetManager.NotifyAppWidgetViewDataChanged(appWidgetId, Resource.Id.lv_widgetList);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                        }
                    }
                    catch (Exception ex)
                    {
                        Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                    }
                    finally
                    {
                        remoteViews.SetViewVisibility(Resource.Id.pb_load, ViewStates.Gone);
                        appWidgetManager.PartiallyUpdateAppWidget(data.WidgetID, remoteViews);
                    }
                }).Wait();
            }
        }

        // Builds the complete layout for one widget from myConfig and the stored colour and
        // opacity settings. A widget with no configuration entry gets a null title and no
        // timestamp.
        private RemoteViews UpdateWidgetLayout(Context context, int appWidgetId)
        {
            ISharedPreferences sp = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            RemoteViews remoteViews = new RemoteViews(context.PackageName, Resource.Layout.appwidgetroutes_layout);

            var data = myConfig.FirstOrDefault(x => x.WidgetID == appWidgetId);

            Intent intent = new Intent(context, typeof(WidgetRoutesService));
            intent.SetPackage(context.PackageName);
            intent.PutExtra("appWidgetId", appWidgetId);

            // Android compares intents without their extras, so encoding the whole intent, extras
            // included, into its data URI makes each widget's adapter intent distinct and keeps
            // widgets from sharing one list factory.
            intent.SetData(Android.Net.Uri.Parse(intent.ToUri(IntentUriType.AndroidAppScheme)));
            remoteViews.SetRemoteAdapter(Resource.Id.lv_widgetList, intent);

            remoteViews.SetTextViewText(Resource.Id.tv_title, data?.Name);
            if (data != null)
                remoteViews.SetTextViewText(Resource.Id.tv_stand, Application.Context.Resources.GetString(Resource.String.StandCaption) + ": " + data?.UpdateTime.ToShortTimeString());

            remoteViews.SetInt(Resource.Id.iv_titlebackground, "setColorFilter", new Color(DataStoreHelper.LoadValueInt("WidgetTitleBackgroundColor")));
            remoteViews.SetInt(Resource.Id.iv_titlebackground, "setImageAlpha", DataStoreHelper.LoadValueInt("WidgetTitleOpacity"));
            remoteViews.SetInt(Resource.Id.iv_viewbackground, "setColorFilter", new Color(DataStoreHelper.LoadValueInt("WidgetBackgroundColor")));
            remoteViews.SetInt(Resource.Id.iv_viewbackground, "setImageAlpha", DataStoreHelper.LoadValueInt("WidgetBackgroundOpacity"));

            Intent refreshIntent = new Intent(context, typeof(AppWidgetRoutes));
            refreshIntent.SetAction("android.appwidget.action.UPDATE");
            refreshIntent.PutExtra("appWidgetId", appWidgetId);
            // Using the widget ID as request code gives each widget its own refresh PendingIntent;
            // UpdateCurrent keeps it but replaces the appWidgetId extra.
            PendingIntent refreshPendingIntent = PendingIntent.GetBroadcast(context, appWidgetId, refreshIntent, PendingIntentFlags.UpdateCurrent);
            remoteViews.SetOnClickPendingIntent(Resource.Id.iv_refresh, refreshPendingIntent);

            var viewIntent = new Intent(context, typeof(AppWidgetRoutes));
            // One template with request code 0 serves every widget; taps on list rows combine it
            // with each row's fill-in intent and come back to this receiver.
            PendingIntent viewPendingIntent = PendingIntent.GetBroadcast(context, 0, viewIntent, PendingIntentFlags.UpdateCurrent);
            remoteViews.SetPendingIntentTemplate(Resource.Id.lv_widgetList, viewPendingIntent);

            return remoteViews;
        }
    }
}
