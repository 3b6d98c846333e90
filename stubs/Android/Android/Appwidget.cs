// Stand-in for Android.Appwidget (Mono.Android), written for the myDepartures app on the stand-in phone; not the real library.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Widget;

namespace Android.Appwidget
{
    public partial class AppWidgetProviderInfo : Java.Lang.Object
    {
        public ComponentName Provider { get; internal set; }
    }

    // The widgets on the phone's home screen and the views their providers last sent.
    public partial class AppWidgetManager : Java.Lang.Object
    {
        public const int InvalidAppwidgetId = 0;
        public const string ActionAppwidgetUpdate = "android.appwidget.action.APPWIDGET_UPDATE";
        public const string ActionAppwidgetDeleted = "android.appwidget.action.APPWIDGET_DELETED";
        public const string ExtraAppwidgetId = "appWidgetId";
        public const string ExtraAppwidgetIds = "appWidgetIds";

        static readonly AppWidgetManager instance = new AppWidgetManager();

        internal Dictionary<int, AppWidgetProviderInfo> Widgets { get; } = new Dictionary<int, AppWidgetProviderInfo>();

        // Per widget: the RemoteViews of the last full update, then those of later partial updates.
        internal Dictionary<int, List<RemoteViews>> Views { get; } = new Dictionary<int, List<RemoteViews>>();

        public static AppWidgetManager GetInstance(Context context) => instance;

        public AppWidgetProviderInfo GetAppWidgetInfo(int appWidgetId)
        {
            lock (Widgets)
            {
                return Widgets.TryGetValue(appWidgetId, out var info) ? info : null;
            }
        }

        public int[] GetAppWidgetIds(ComponentName provider)
        {
            lock (Widgets)
            {
                // Providers are matched by class name only, ignoring the package, and the ids are
                // sorted in ascending order. Android compares the whole ComponentName.
                return Widgets.Where(x => x.Value.Provider.ClassName == provider.ClassName).Select(x => x.Key).OrderBy(x => x).ToArray();
            }
        }

        public void UpdateAppWidget(int appWidgetId, RemoteViews views)
        {
            lock (Widgets)
            {
                Views[appWidgetId] = new List<RemoteViews> { views };
            }
            HostWidgetUpdated(appWidgetId);
        }

        public void PartiallyUpdateAppWidget(int appWidgetId, RemoteViews views)
        {
            lock (Widgets)
            {
                if (!Views.TryGetValue(appWidgetId, out var list))
                {
                    list = Views[appWidgetId] = new List<RemoteViews>();
                }
                list.Add(views);
            }
            HostWidgetUpdated(appWidgetId);
        }

        public void NotifyAppWidgetViewDataChanged(int appWidgetId, int viewId)
        {
            HostViewDataChanged(appWidgetId, viewId);
        }

        partial void HostWidgetUpdated(int appWidgetId);

        partial void HostViewDataChanged(int appWidgetId, int viewId);
    }

    // Dispatches the widget broadcasts to OnUpdate and OnDeleted, as Android's AppWidgetProvider does.
    public partial class AppWidgetProvider : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            // Only update and deleted broadcasts reach a callback here. Android's
            // AppWidgetProvider also dispatches the enabled, disabled, options-changed and
            // restored broadcasts.
            if (intent?.Action == AppWidgetManager.ActionAppwidgetUpdate)
            {
                var ids = intent.GetIntArrayExtra(AppWidgetManager.ExtraAppwidgetIds);
                if (ids != null && ids.Length > 0)
                {
                    OnUpdate(context, AppWidgetManager.GetInstance(context), ids);
                }
            }
            else if (intent?.Action == AppWidgetManager.ActionAppwidgetDeleted && intent.HasExtra(AppWidgetManager.ExtraAppwidgetId))
            {
                OnDeleted(context, new[] { intent.GetIntExtra(AppWidgetManager.ExtraAppwidgetId, 0) });
            }
        }

        public virtual void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
        {
        }

        public virtual void OnDeleted(Context context, int[] appWidgetIds)
        {
        }
    }
}
