// The stand-in phone's home screen (not Android's launcher, AppWidgetService or JobScheduler):
// widgets placed from the app's providers through their configure activity, the RemoteViews the
// app sends applied to the provider's layout, collection rows made by the app's
// RemoteViewsService factory, taps sent as the pending intents say, and JobIntentService work run
// on a background thread; the placed widgets kept in the phone's data folder. Also a plain
// stand-in of Android.Widget.ListView for widget layouts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Views;
using Android.Widget;
using Device = Android.Phone.Phone;

namespace Android.Phone
{
    public sealed partial class Phone
    {
        // The app's task, stopped, while the home screen is in front (bottom first).
        readonly List<Activity> backgroundTask = new List<Activity>();
        // Configure activities running for a widget, by the intent that started them.
        readonly Dictionary<Intent, int> configuring = new Dictionary<Intent, int>();
        readonly Dictionary<string, RemoteViewsService.IRemoteViewsFactory> factories = new Dictionary<string, RemoteViewsService.IRemoteViewsFactory>();
        readonly HashSet<(int Widget, int View)> changedLists = new HashSet<(int, int)>();
        // What a tap on a view of the last drawn widget sends: a PendingIntent or a fill-in Intent.
        readonly Dictionary<View, object> taps = new Dictionary<View, object>();
        AppPackage factoriesPackage;
        int lastWidgetId;

        static AppWidgetManager Manager => AppWidgetManager.GetInstance(null);

        // The placed widgets are kept on the phone's storage (their views come from the app).
        void LoadHomeScreen()
        {
            var file = Path.Combine(DataDir, "home_screen.txt");
            var lines = File.Exists(file) ? File.ReadAllLines(file) : new[] { "0" };
            lastWidgetId = int.Parse(lines[0]);
            lock (Manager.Widgets)
            {
                Manager.Widgets.Clear();
                Manager.Views.Clear();
                foreach (var widget in lines.Skip(1).Select(x => x.Split(' ')))
                {
                    Manager.Widgets[int.Parse(widget[0])] = new AppWidgetProviderInfo { Provider = new ComponentName(widget[1], widget[2]) };
                }
            }
        }

        void SaveHomeScreen()
        {
            lock (Manager.Widgets)
            {
                var placed = Manager.Widgets.Where(x => !configuring.ContainsValue(x.Key)).Select(x => x.Key + " " + x.Value.Provider.PackageName + " " + x.Value.Provider.ClassName);
                File.WriteAllLines(Path.Combine(DataDir, "home_screen.txt"), placed.Prepend(lastWidgetId.ToString()));
            }
        }

        void WidgetCommand(string[] w)
        {
            switch (w[1])
            {
                case "add":
                    AddWidget(w[2]);
                    break;
                case "remove":
                    ShowHome();
                    DeleteWidget(PlacedWidget(Number(w[2])));
                    output.AppendLine("widget " + w[2] + " removed");
                    break;
                case "tap" when w.Length > 3:
                    TapWidget(Number(w[2]), w[3], w.Length > 4 ? Number(w[4]) : 1);
                    break;
                default:
                    throw new PhoneException("usage: widget add PROVIDER | widget tap WIDGETID ID [N] | widget remove WIDGETID");
            }
        }

        // The Home key: the app's task goes to the background, stopped; the home screen shows.
        void ShowHome()
        {
            if (!ProcessRunning)
            {
                StartProcess();
            }
            var top = Top;
            if (top != null)
            {
                Pause(top);
                Stop(top);
            }
            backgroundTask.AddRange(Activities);
            Activities.Clear();
            Settle();
        }

        // The app's task comes to the front again (the launcher icon, or an activity it starts).
        void ReturnFromHome()
        {
            Activities.InsertRange(0, backgroundTask);
            backgroundTask.Clear();
        }

        IEnumerable<Type> Providers() => Package.Assembly.GetTypes().Where(t => t.GetCustomAttribute<BroadcastReceiverAttribute>() != null && ProviderXml(t) != null);

        System.Xml.Linq.XElement ProviderXml(Type provider)
        {
            var resource = provider.GetCustomAttributes<MetaDataAttribute>().FirstOrDefault(m => m.Name == "android.appwidget.provider")?.Resource;
            return resource == null ? null : Package.Xml("Resources/" + resource.TrimStart('@') + ".xml").Root;
        }

        string Label(Type provider) => Quote(Package.String(provider.GetCustomAttribute<BroadcastReceiverAttribute>().Label));

        // The widget id is bound to the provider, then its configure activity runs; the widget is
        // placed when that ends with RESULT_OK.
        void AddWidget(string name)
        {
            ShowHome();
            var provider = Providers().FirstOrDefault(t => t.Name == name || Java.Lang.Class.RegisteredName(t) == name)
                ?? throw new PhoneException("no widget provider " + name + " (the app has " + string.Join(", ", Providers().Select(t => t.Name)) + ")");
            var id = ++lastWidgetId;
            lock (Manager.Widgets)
            {
                Manager.Widgets[id] = new AppWidgetProviderInfo { Provider = new ComponentName(Package.Info.PackageName, Java.Lang.Class.RegisteredName(provider)) };
            }
            output.AppendLine("widget " + id + " " + Label(provider));
            var configure = (string)ProviderXml(provider).Attribute(AppPackage.AndroidNs + "configure");
            var activity = Package.FindType(configure ?? "") ?? throw new PhoneException("the provider's configure activity " + configure + " is not in the app");
            var intent = new Intent(Application.Context, activity).SetAction("android.appwidget.action.APPWIDGET_CONFIGURE").PutExtra(AppWidgetManager.ExtraAppwidgetId, id);
            configuring[intent] = id;
            Ui.Post(() => Launch(activity, intent));
        }

        // A configure activity ended: the widget is placed, or deleted without RESULT_OK.
        void ActivityEnded(Activity activity)
        {
            if (activity.Intent == null || !configuring.Remove(activity.Intent, out var id))
            {
                return;
            }
            if (activity.ResultCode == Result.Ok)
            {
                SaveHomeScreen();
            }
            else
            {
                DeleteWidget(id);
            }
        }

        int PlacedWidget(int id) =>
            Manager.GetAppWidgetInfo(id) != null && !configuring.ContainsValue(id) ? id : throw new PhoneException("no widget " + id + " on the home screen");

        void DeleteWidget(int id)
        {
            var provider = Manager.GetAppWidgetInfo(id).Provider;
            lock (Manager.Widgets)
            {
                Manager.Widgets.Remove(id);
                Manager.Views.Remove(id);
            }
            SaveHomeScreen();
            SendBroadcast(new Intent(AppWidgetManager.ActionAppwidgetDeleted) { Component = provider }.PutExtra(AppWidgetManager.ExtraAppwidgetId, id));
        }

        void ShowWidgets()
        {
            ShowHome();
            var text = new StringBuilder("home screen\n");
            int[] ids;
            lock (Manager.Widgets)
            {
                ids = Manager.Widgets.Keys.Where(id => !configuring.ContainsValue(id)).OrderBy(id => id).ToArray();
            }
            foreach (var id in ids)
            {
                text.AppendLine("widget " + id + " " + Label(Package.FindType(Manager.GetAppWidgetInfo(id).Provider.ClassName)));
                Print(text, Draw(id), 1);
            }
            output.Append(text);
        }

        // The widget as the launcher shows it: its last full update and the partial ones after it,
        // or the provider's initial layout before any.
        View Draw(int id)
        {
            List<RemoteViews> views;
            lock (Manager.Widgets)
            {
                views = Manager.Views.TryGetValue(id, out var list) ? list.ToList() : new List<RemoteViews>();
            }
            var layout = views.Count > 0 ? views[0].LayoutId
                : Package.Reference((string)ProviderXml(Package.FindType(Manager.GetAppWidgetInfo(id).Provider.ClassName)).Attribute(AppPackage.AndroidNs + "initialLayout")) ?? 0;
            var root = Inflater.Inflate(this, Application.Context, layout);
            taps.Clear();
            views.ForEach(v => Apply(root, v, id));
            return root;
        }

        // Each kept call done on its view, as RemoteViews.apply does; a missing view is skipped.
        void Apply(View root, RemoteViews views, int widget)
        {
            foreach (var call in views.Calls)
            {
                var view = root.FindViewById(call.ViewId);
                switch (view == null ? null : call.Method)
                {
                    case null:
                        break;
                    case nameof(RemoteViews.SetTextViewText):
                        ((TextView)view).Text = (string)call.Value;
                        break;
                    case nameof(RemoteViews.SetTextColor):
                        ((TextView)view).SetTextColor((Android.Graphics.Color)call.Value);
                        break;
                    case nameof(RemoteViews.SetImageViewResource):
                        ((ImageView)view).SetImageResource((int)call.Value);
                        break;
                    case nameof(RemoteViews.SetViewVisibility):
                        view.Visibility = (ViewStates)call.Value;
                        break;
                    case nameof(RemoteViews.SetInt) when call.Name == "setColorFilter":
                        ((ImageView)view).SetColorFilter(new Android.Graphics.Color((int)call.Value), Android.Graphics.PorterDuff.Mode.SrcAtop);
                        break;
                    case nameof(RemoteViews.SetInt) when call.Name == "setImageAlpha":
                        ((ImageView)view).Drawable?.SetAlpha((int)call.Value);
                        break;
                    case nameof(RemoteViews.SetRemoteAdapter):
                        FillList((ViewGroup)view, widget, (Intent)call.Value);
                        break;
                    case nameof(RemoteViews.SetInt):
                        throw new PhoneException("the home screen cannot call " + call.Name + "(int) on a widget view");
                    default:
                        taps[view] = call.Value;
                        break;
                }
            }
        }

        // Rows from the app's RemoteViewsService factory, one factory per intent, told when the
        // app said the data changed.
        void FillList(ViewGroup list, int widget, Intent intent)
        {
            if (factoriesPackage != Package)
            {
                factories.Clear();
                factoriesPackage = Package;
            }
            bool changed;
            lock (changedLists)
            {
                changed = changedLists.Remove((widget, list.Id));
            }
            var key = intent.Data + " " + intent.ToUri(IntentUriType.None);
            if (!factories.TryGetValue(key, out var factory))
            {
                var type = Package.FindType(intent.Component.ClassName) ?? throw new InvalidOperationException("No such service " + intent.Component);
                var service = (RemoteViewsService)Inflater.Invoke(() => Activator.CreateInstance(type));
                service.OnCreate();
                factory = factories[key] = service.OnGetViewFactory(intent);
                factory.OnCreate();
            }
            else if (changed)
            {
                factory.OnDataSetChanged();
            }
            var rows = new List<View>();
            for (var i = 0; i < factory.Count; i++)
            {
                if (factory.GetViewAt(i) is RemoteViews row)
                {
                    var view = Inflater.Inflate(this, Application.Context, row.LayoutId);
                    Apply(view, row, widget);
                    rows.Add(view);
                }
            }
            list.SetChildren(rows);
        }

        internal void ListChanged(int widget, int view)
        {
            lock (changedLists)
            {
                changedLists.Add((widget, view));
            }
        }

        // A tap sends the first pending intent up from the view: a list's template filled in
        // with the row's fill-in intent, or a view's own.
        void TapWidget(int id, string name, int n)
        {
            ShowHome();
            var number = IdOf(name);
            var matches = ShownViews(Draw(PlacedWidget(id))).Select(x => x.View).Where(v => v.Id == number).ToList();
            if (matches.Count < n)
            {
                throw new PhoneException(matches.Count == 0 ? "no view #" + name + " on widget " + id : "only " + matches.Count + " view(s) #" + name + " on widget " + id);
            }
            Intent fillIn = null;
            for (var view = matches[n - 1]; view != null; view = view.Parent as View)
            {
                if (taps.TryGetValue(view, out var action) && action is Intent intent)
                {
                    fillIn ??= intent;
                }
                else if (action is PendingIntent pending && view is AdapterView == (fillIn != null))
                {
                    var sent = pending.Intent.FilledIn(fillIn);
                    if (pending.IsBroadcast)
                    {
                        SendBroadcast(sent);
                    }
                    else
                    {
                        StartActivity(sent);
                    }
                    return;
                }
            }
        }

        // JobIntentService: a new service object for the work, OnHandleWork on a background
        // thread, one at a time per service; `wait` waits for it.
        internal void EnqueueWork(ComponentName component, Intent work)
        {
            var type = Package.FindType(component.ClassName);
            if (type == null || !typeof(AndroidX.Core.App.JobIntentService).IsAssignableFrom(type))
            {
                throw new InvalidOperationException("No such service " + component);
            }
            var ui = Ui;
            ui.OperationStarted();
            new Thread(() =>
            {
                try
                {
                    lock (type)
                    {
                        var service = (AndroidX.Core.App.JobIntentService)Inflater.Invoke(() => Activator.CreateInstance(type));
                        service.OnCreate();
                        service.OnHandleWork(work);
                        service.OnDestroy();
                    }
                }
                catch (Exception e)
                {
                    var crash = ExceptionDispatchInfo.Capture(e);
                    ui.Post(crash.Throw);
                }
                finally
                {
                    Background.Touch();
                    ui.OperationCompleted();
                }
            }) { IsBackground = true }.Start();
        }
    }
}

namespace Android.Appwidget
{
    public partial class AppWidgetManager
    {
        partial void HostViewDataChanged(int appWidgetId, int viewId) => Device.Current?.ListChanged(appWidgetId, viewId);
    }
}

namespace AndroidX.Core.App
{
    public abstract partial class JobIntentService
    {
        static partial void HostEnqueueWork(Context context, ComponentName component, int jobId, Intent work) => Device.Current.EnqueueWork(component, work);
    }
}

namespace Android.Content
{
    public partial class Intent
    {
        // What Intent.fillIn gives, as a copy that names its component by class (for the current
        // process): the action and data where this has none, the fill-in's extras over these.
        internal Intent FilledIn(Intent fillIn)
        {
            var copy = new Intent(Action ?? fillIn?.Action) { Data = Data ?? fillIn?.Data, Flags = Flags };
            copy.Component = Component == null ? null : new ComponentName(Component.PackageName, Component.ClassName);
            foreach (var source in new[] { this, fillIn }.Where(x => x?.extras != null))
            {
                foreach (var key in source.extras.KeySet())
                {
                    copy.Put(key, source.extras.Get(key));
                }
            }
            return copy;
        }
    }
}

namespace Android.Widget
{
    // A list of rows; on the phone only widget layouts hold one, filled from a RemoteViewsService.
    public partial class ListView : AdapterView
    {
        public ListView(Context context)
            : base(context)
        {
        }
    }
}
