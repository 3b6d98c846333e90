/*
 * Feeds a home-screen widget's list with saved departures. The service builds one list provider
 * per request, passing the widget id from the intent's appWidgetId extra, or -1 when that extra is
 * absent. The provider loads the stored widget configuration, picks the entry with that id and
 * copies its RequestedDepartures. It reloads them each time the host calls OnDataSetChanged.
 * GetViewAt then renders one row: a mode icon, colours from stored settings or the line's own
 * colour, the headsign, the time, a delay badge, and a fill-in intent carrying the widget data id.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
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
    [Service(Permission = "android.permission.BIND_REMOTEVIEWS", Name = "com.example.mydepartures.WidgetDeparturesService", Exported = false)]
    public class WidgetDeparturesService : RemoteViewsService
    {
        public override IRemoteViewsFactory OnGetViewFactory(Intent intent)
        {
            int appWidgetId = -1;
            if (intent != null && intent.HasExtra("appWidgetId"))
            {
                appWidgetId = intent.GetIntExtra("appWidgetId", -1);
            }
            WidgetDeparturesListProvider listProvider = new WidgetDeparturesListProvider(this.ApplicationContext, appWidgetId);
            return listProvider;
        }
    }
    public class WidgetDeparturesListProvider : Java.Lang.Object, RemoteViewsService.IRemoteViewsFactory
    {
        private Context context;
        private int appwidgetId;
        /// <summary>
        /// Never null; stays empty when loading fails or no widget matches.
        /// </summary>
        private List<Departure> listItemList = new List<Departure>();
        private WidgetDeparturesData widgetData;

        public WidgetDeparturesListProvider(Context context, int appwidgetId)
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
                // FirstOrDefault yields null for an unknown id, so the next line throws; the catch
                // reports the error to Crashes and the cleared list stays empty, giving the widget
                // zero rows. A matching entry of another type fails the cast with the same result.
                widgetData = (WidgetDeparturesData)widgets.FirstOrDefault(x => x.WidgetID == appwidgetId);
                widgetData.RequestedDepartures.ForEach(x => listItemList.Add(x));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            if (listItemList == null)
                listItemList = new List<Departure>();
        }


        public int Count
        {
            get { return listItemList.Count; }
        }

        public long GetItemId(int position)
        {
            return position;
        }
        public RemoteViews GetViewAt(int position)
        {
            // The list can be reloaded between Count and this call, so an out-of-range position
            // yields no view.
            if (position >= listItemList.Count)
            {
                return null;
            }


            RemoteViews remoteView = new RemoteViews(
                    context.PackageName, Resource.Layout.WidgetDeparturesItem);

            Departure item = listItemList[position];

            // Modes other than the four listed leave the icon unset.
            switch (item.Transport.SimpleMode)
            {
                case (TransitModesSimple.bus):
                    remoteView.SetImageViewResource(Resource.Id.iconImageView, Resource.Drawable.ic_bus_30dp);
                    break;
                case (TransitModesSimple.tram):
                    remoteView.SetImageViewResource(Resource.Id.iconImageView, Resource.Drawable.ic_tram_30dp);
                    break;
                case (TransitModesSimple.subway):
                    remoteView.SetImageViewResource(Resource.Id.iconImageView, Resource.Drawable.ic_subway_30dp);
                    break;
                case (TransitModesSimple.train):
                    remoteView.SetImageViewResource(Resource.Id.iconImageView, Resource.Drawable.ic_train_30dp);
                    break;
            }
            try
            {
                // The foreground colour tints the icon and both text views. An exception while
                // reading settings or parsing colours is caught below, which skips the remaining
                // tinting for this row but still fills its text.
                Android.Graphics.Color colorForeground = new Android.Graphics.Color(DataStoreHelper.LoadValueInt("WidgetForegroundColor", 0));
                remoteView.SetInt(Resource.Id.iconImageView, "setColorFilter", colorForeground);
                remoteView.SetTextColor(Resource.Id.textViewHeadsign, colorForeground);
                remoteView.SetTextColor(Resource.Id.timeTextView, colorForeground);

                // Override identifier color with the configured one
                if (DataStoreHelper.LoadValueBool("OverrideIdentifierColor", false))
                {
                    Android.Graphics.Color colorLigne = new Android.Graphics.Color(DataStoreHelper.LoadValueInt("WidgetLineIdentifierColor", 0));
                    remoteView.SetInt(Resource.Id.ligneIdentifier, "setColorFilter", colorLigne);

                    // Badge text is black when the mean of R, G and B exceeds 128, otherwise
                    // white; for example, #FFCC00 gives (255+204+0)/3 = 153, so black.
                    Android.Graphics.Color color = (colorLigne.R + colorLigne.B + colorLigne.G) / 3 > 128 ? Android.Graphics.Color.Black : Android.Graphics.Color.White;
                    remoteView.SetTextColor(Resource.Id.shortName, color);
                }
                // No override
                else
                {
                    bool needDefault = true;
                    // Only the #RRGGBB form is tried; null, empty or other forms fall back to the
                    // app's rectangle colour with white text.
                    if (!String.IsNullOrEmpty(item.Transport.Color) && item.Transport.Color.Length == 7 && item.Transport.Color.First<char>() == '#')
                    {
                        Android.Graphics.Color colorLigne = Android.Graphics.Color.ParseColor(item.Transport.Color);
                        remoteView.SetInt(Resource.Id.ligneIdentifier, "setColorFilter", colorLigne);

                        Android.Graphics.Color color = ((colorLigne.R + colorLigne.B + colorLigne.G)/3 > 128) ? Color.Black : Color.White;
                        remoteView.SetTextColor(Resource.Id.shortName, color);
                        needDefault = false;
                    }
                    if (needDefault)
                    {
                        Android.Graphics.Color colorLigne = new Android.Graphics.Color(ContextCompat.GetColor(Application.Context, Resource.Color.rectangle));
                        remoteView.SetInt(Resource.Id.ligneIdentifier, "setColorFilter", colorLigne);
                        remoteView.SetTextColor(Resource.Id.shortName, Android.Graphics.Color.White);
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            remoteView.SetTextViewText(Resource.Id.shortName, item.Transport.Name);
            remoteView.SetTextViewText(Resource.Id.textViewHeadsign, item.Transport.Headsign);
            remoteView.SetTextViewText(Resource.Id.timeTextView, item.Time.ToShortTimeString());
            // Delays under a minute either way hide the badge; otherwise Delay is divided by 60,
            // so 120 shows +2min and -120 shows -2min.
            if (item.Delay >= 60 || item.Delay <= -60)
            {
                string s = item.Delay > 0 ? "+" + (item.Delay / 60).ToString() : (item.Delay / 60).ToString();
                remoteView.SetTextViewText(Resource.Id.timeTextViewDelta, s + "min");
                remoteView.SetViewVisibility(Resource.Id.timeTextViewDelta, ViewStates.Visible);
            }
            else
            {
                remoteView.SetViewVisibility(Resource.Id.timeTextViewDelta, ViewStates.Gone);
            }
            // SetOnClickFillInIntent supplies only this intent's action and extras, which the host
            // merges into the list's click template; the action is WIDGET_ITEM_CLICK, aimed at
            // AppWidgetDepartures.
            Intent fillInIntent = new Intent(Application.Context, typeof(AppWidgetDepartures));
            fillInIntent.SetAction(Xamarin.Essentials.AppInfo.PackageName + ".WIDGET_ITEM_CLICK");
            fillInIntent.PutExtra("ID", widgetData.Id); // Tell the AppWidgetProvider what cell was touched (for onReceive)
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
            // False because the ids are plain positions.
            get { return false; }
        }

        public void OnCreate()
        { }

        public void OnDestroy()
        { }

        public void OnDataSetChanged()
        {
            // Rereads the stored configuration so saved changes appear on the next refresh.
            populateListItem();
        }
    }
}
