/*
 * Feeds a route widget's list with saved routes. The service creates a provider for the widget id
 * from the intent extra, or -1 when that extra is absent. The provider copies the Routes of the
 * matching WidgetRouteData entry, and OnDataSetChanged reloads them. Each row shows one badge per
 * transit section with the line name and colour, the station names joined by dashes, the departure
 * time and a tinted walk icon. It also carries a fill-in intent with the widget data id.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using GalaSoft.MvvmLight.Ioc;
using Microsoft.AppCenter.Crashes;
using myDepartures.Model;
using myDepartures.Model_HereAPI2;
using System;
using System.Collections.Generic;
using System.Linq;

using Location = Xamarin.Essentials.Location;

namespace myDepartures
{
    [Service(Permission = "android.permission.BIND_REMOTEVIEWS", Name = "com.example.mydepartures.WidgetRoutesService", Exported = false)]
    public class WidgetRoutesService : RemoteViewsService
    {
        public override IRemoteViewsFactory OnGetViewFactory(Intent intent)
        {
            int appWidgetId = -1;
            if (intent != null && intent.HasExtra("appWidgetId"))
            {
                appWidgetId = intent.GetIntExtra("appWidgetId", -1);
            }
            WidgetRoutesListProvider listProvider = new WidgetRoutesListProvider(this.ApplicationContext, appWidgetId);
            return listProvider;
        }
    }

    public class WidgetRoutesListProvider : Java.Lang.Object, RemoteViewsService.IRemoteViewsFactory
    {
        private Context context;
        private int appwidgetId;
        /// <summary>
        /// Replaced, not refilled, on each successful load; stays empty after a failure.
        /// </summary>
        private List<Route> listItemList = new List<Route>();
        private WidgetRouteData widgetData;

        public WidgetRoutesListProvider(Context context, int appwidgetId)
        {
            this.context = context;
            this.appwidgetId = appwidgetId;
            populateListItem();
        }

        private void populateListItem()
        {
            listItemList.Clear();
            try
            {
                var widgets = DataStoreHelper.LoadConfig();
                // An unknown id yields null and the following line throws; the catch reports the
                // error and leaves the cleared, empty list, so the widget shows no rows.
                widgetData = (WidgetRouteData)widgets.FirstOrDefault(x => x.WidgetID == appwidgetId);
                listItemList = widgetData.Routes.ToList();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            if (listItemList == null)
                listItemList = new List<Route>();
        }


        public int Count
        {
            get { return listItemList.Count; }
        }

        public long GetItemId(int position)
        {
            // The position is used as the id, so HasStableIds returns false: ids shift whenever
            // the list is reordered.
            return position;
        }
        public RemoteViews GetViewAt(int position)
        {
            // Positions past the end, possible after a reload, return no view.
            if (position >= listItemList.Count)
            {
                return null;
            }


            RemoteViews remoteView = new RemoteViews(
                    context.PackageName, Resource.Layout.WidgetRoutesItem);

            Route item = listItemList[position];

            // Hide all legs (for recycled RemoteView items 
            remoteView.SetViewVisibility(Resource.Id.identifierLayout1, ViewStates.Gone);
            remoteView.SetViewVisibility(Resource.Id.identifierLayout2, ViewStates.Gone);
            remoteView.SetViewVisibility(Resource.Id.identifierLayout3, ViewStates.Gone);
            remoteView.SetViewVisibility(Resource.Id.identifierLayout4, ViewStates.Gone);
            remoteView.SetViewVisibility(Resource.Id.identifierLayout5, ViewStates.Gone);



            // Show only the legs contained in this route
            for (int i = 0; i < item.SectionsTransitOnly.Count; i++)
            {
                // Section i fills the views whose names end in i+1, looked up by name at runtime:
                // the first transit section uses identifierLayout1, lineIdentifier1 and
                // shortName1.
                int id = Application.Context.Resources.GetIdentifier("identifierLayout" + (i + 1), "id", Application.Context.PackageName);
            remoteView.SetViewVisibility(id, ViewStates.Visible);
                // Colour errors are caught per section, so one bad colour skips tinting that badge
                // while its name is still set below.
                try
                {
                    int ligneIdentifierId = Application.Context.Resources.GetIdentifier("lineIdentifier" + (i + 1), "id", Application.Context.PackageName);
                    int shortNameId = Application.Context.Resources.GetIdentifier("shortName" + (i + 1), "id", Application.Context.PackageName);

                    // Override identifier color with the configured one
                    if (DataStoreHelper.LoadValueBool("OverrideIdentifierColor", false))
                    {
                        Android.Graphics.Color colorLigne = new Android.Graphics.Color(DataStoreHelper.LoadValueInt("WidgetLineIdentifierColor", 0));
                        remoteView.SetInt(ligneIdentifierId, "setColorFilter", colorLigne);

                        // Badge text turns black when the mean channel value exceeds 128: a
                        // #33AAFF line gives (51+170+255)/3 = 158, so black text.
                        Android.Graphics.Color color = (colorLigne.R + colorLigne.B + colorLigne.G) / 3 > 128 ? Android.Graphics.Color.Black : Android.Graphics.Color.White;
                        remoteView.SetTextColor(shortNameId, color);
                    }
                    // No override
                    else
                    {
                        bool needDefault = true;
                        // Only a seven-character string starting with '#' is parsed; null, empty
                        // or other forms keep needDefault set.
                        if (!String.IsNullOrEmpty(item.SectionsTransitOnly[i].Transport.Color) && item.SectionsTransitOnly[i].Transport.Color.Length == 7 && item.SectionsTransitOnly[i].Transport.Color.First<char>() == '#')
                        {
                            Android.Graphics.Color colorLigne = Android.Graphics.Color.ParseColor(item.SectionsTransitOnly[i].Transport.Color);
                            remoteView.SetInt(ligneIdentifierId, "setColorFilter", colorLigne);

                            Android.Graphics.Color color = ((colorLigne.R + colorLigne.B + colorLigne.G) / 3 > 128) ? Color.Black : Color.White;
                            remoteView.SetTextColor(shortNameId, color);
                            needDefault = false;
                        }
                        // If color parsing was not successful, we fall back to default
                        if (needDefault)
                        {
                            Android.Graphics.Color colorLigne = new Android.Graphics.Color(ContextCompat.GetColor(Application.Context, Resource.Color.rectangle));
                            remoteView.SetInt(ligneIdentifierId, "setColorFilter", colorLigne);
                            remoteView.SetTextColor(shortNameId, Android.Graphics.Color.White);
                        }
                    }

                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }

                // The name is set outside the try, so it appears even when tinting failed.
                id = Application.Context.Resources.GetIdentifier("shortName" + (i + 1), "id", Application.Context.PackageName);
                remoteView.SetTextViewText(id, item.SectionsTransitOnly[i].Transport.Name);
            }

            // Station names are joined with " - ", so A, B and C become "A - B - C".
            string intermediateStations = string.Join(" - ", item.StationNames);

            remoteView.SetTextViewText(Resource.Id.stationDestName, intermediateStations);
            remoteView.SetTextViewText(Resource.Id.timeTextView, item.DepartureTime.ToShortTimeString());

            // Read outside any try, unlike the badge colours.
            Android.Graphics.Color colorForeground = new Android.Graphics.Color(DataStoreHelper.LoadValueInt("WidgetForegroundColor", 0));
            remoteView.SetTextColor(Resource.Id.stationDestName, colorForeground);
            remoteView.SetTextColor(Resource.Id.timeTextView, colorForeground);

            // The walk icon takes the stored line identifier colour whether or not the override
            // setting is on.
            remoteView.SetInt(Resource.Id.imgWalk, "setColorFilter", DataStoreHelper.LoadValueInt("WidgetLineIdentifierColor", 0));

            // The host merges this fill-in intent into the list's click template; it carries the
            // WIDGET_ITEM_CLICK action and the widget data id, aimed at AppWidgetRoutes.
            Intent fillInIntent = new Intent(Application.Context, typeof(AppWidgetRoutes));
            fillInIntent.SetAction(Xamarin.Essentials.AppInfo.PackageName + ".WIDGET_ITEM_CLICK");
            fillInIntent.PutExtra("ID", widgetData.Id);
            remoteView.SetOnClickFillInIntent(Resource.Id.Holder, fillInIntent);


            return remoteView;
        }


        public RemoteViews LoadingView
        {
            // Null lets the host show its default loading view.
            get { return null; }
        }

        public int ViewTypeCount
        {
            get { return 1; }
        }

        public bool HasStableIds
        {
            get { return false; }
        }

        public void OnCreate()
        { }

        public void OnDestroy()
        { }

        public void OnDataSetChanged()
        {
            // Reloads from the stored configuration on each refresh from the host.
            populateListItem();
        }
    }
}
