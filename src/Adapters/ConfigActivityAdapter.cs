/*
 * Shows a list of widget configurations as cards and lets the user pick one. GetItemViewType picks
 * the card kind from each item's runtime type: departures data or route data. OnCreateViewHolder
 * inflates the matching card and hands it OnClick. OnBindViewHolder fills it from the list, and a
 * departures card gets its line names grouped by simple transit mode. A click goes from the view
 * holder to OnClick, which raises ItemClick, records SelectedPosition and rebinds every card. The
 * card at SelectedPosition is then drawn with a gray background and a visible check mark.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Internal;
using myDepartures.Model;
using myDepartures.Model_HereAPI2;
using myDepartures.ViewModel;
using Microsoft.AppCenter.Crashes;

namespace myDepartures.Adapters
{
    public class ConfigActivityAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// These values come back from GetItemViewType and are passed back to OnCreateViewHolder.
        /// The departures value and the route value each map to their own card layout and view
        /// holder.
        /// </summary>
        private const int WidgetBaseDataType = 0;
        private const int WidgetDepartureDataType = 1;
        private const int WidgetRouteDataType = 2;
        private Context context;
        /// <summary>
        /// The constructor stores the caller's list itself. ItemCount and binding therefore see
        /// later changes to it, but the RecyclerView redraws only after a Notify call.
        /// </summary>
        private List<WidgetBaseData> items;
        public MainViewModel Vm { get => App.Locator.MainVM; }
        /// <summary>
        /// It starts at 0, so the first card is drawn as selected before any click.
        /// </summary>
        public int SelectedPosition = 0; 
        public event EventHandler<int> ItemClick;
    

        public ConfigActivityAdapter(Context context, List<WidgetBaseData> items, RecyclerView recyclerView)
        {
            this.context = context;
            this.items = items;
        }
        /// <summary>
        /// Receives the position that a view holder read from AdapterPosition at click time. It
        /// does no range check before raising the event.
        /// </summary>
        void OnClick(int position)
        {
            // With no ItemClick subscriber, the click is ignored entirely and the selection does
            // not move. A subscriber must be attached for selection to work.
            if (ItemClick != null)
            {
                // Handlers run before SelectedPosition is updated, so during the event it still
                // holds the previously selected position.
                ItemClick(this, position);
                SelectedPosition = position;
                // A full rebind is used because two cards change look: the old selection loses its
                // highlight and the new one gains it.
                NotifyDataSetChanged();
            }
        }
        /// <summary>
        /// The runtime type alone decides the card. For example, a WidgetRouteData item yields
        /// WidgetRouteDataType (2), and that value selects widget_routes_card later.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            if (items[position] is WidgetDeparturesData)
                return WidgetDepartureDataType;
            if (items[position] is WidgetRouteData)
                return WidgetRouteDataType;

            return WidgetBaseDataType;
        }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            int layoutID = 0;
            switch (viewType)
            {
                case WidgetDepartureDataType:
                    // The layout is inflated with attachToRoot false because the RecyclerView
                    // attaches the item view itself.
                    layoutID = Resource.Layout.widget_departures_card;
                    View view1 = LayoutInflater.From(parent.Context)
                        .Inflate(layoutID, parent, false);
                    return new ConfigActivityDepartureViewHolder(view1, OnClick);
                case WidgetRouteDataType:
                    layoutID = Resource.Layout.widget_routes_card;
                    View view2 = LayoutInflater.From(parent.Context)
                        .Inflate(layoutID, parent, false);
                    return new ConfigActivityRouteViewHolder(view2, OnClick);
                default:
                    return null;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            if (viewHolder.ItemViewType == WidgetDepartureDataType)
            {
                ConfigActivityDepartureViewHolder vH = viewHolder as ConfigActivityDepartureViewHolder;
                // The item is looked up by the holder's current AdapterPosition, while the
                // selection check further down compares against the position argument.
                WidgetDeparturesData item = items[vH.AdapterPosition] as WidgetDeparturesData;
                //setting pinned data (like pinned current location and pinned station)
                vH.PinnedLayout.Visibility = (item.WidgetID != 0 ? ViewStates.Visible : ViewStates.Gone);
                vH.StationName.Text = item.Name;
                // Line names are grouped by simple mode and de-duplicated. For example, entries
                // bus "12", bus "12" and tram "3" give buses ["12"] and trams ["3"], so one chip
                // is drawn per distinct name.
                List<string> buses = item.RequestedTransport.Where(x => x.ModesSimple == TransitModesSimple.bus).Select(o => o.Name).Distinct().ToList();
                List<string> trams = item.RequestedTransport.Where(x => x.ModesSimple == TransitModesSimple.tram).Select(o => o.Name).Distinct().ToList();
                List<string> metros = item.RequestedTransport.Where(x => x.ModesSimple == TransitModesSimple.subway).Select(o => o.Name).Distinct().ToList();
                List<string> trains = item.RequestedTransport.Where(x => x.ModesSimple == TransitModesSimple.train).Select(o => o.Name).Distinct().ToList();
                List<string> others = item.RequestedTransport.Where(x => x.ModesSimple == TransitModesSimple.other).Select(o => o.Name).Distinct().ToList();
                //add the selected transports in the list (filtered)
                vH.BusLines.RemoveAllViews();
                vH.TramLines.RemoveAllViews();
                vH.TrainLines.RemoveAllViews();
                vH.MetroLines.RemoveAllViews();
                vH.OtherLines.RemoveAllViews();
                // Visibility is set on both branches because a recycled holder may still show a
                // section from its previous item. A mode with no lines hides its whole row.
                if (buses != null && buses.Count > 0)
                {
                    foreach (string s in buses)
                    {
                        LineIdentifier li = new LineIdentifier(context);
                        li.SetText(s);
                        vH.BusLines.AddView(li);
                        vH.LayoutBus.Visibility = ViewStates.Visible;

                    }
                }
                else
                {
                    vH.LayoutBus.Visibility = ViewStates.Gone;
                }
                if (trams != null && trams.Count > 0)
                {
                    foreach (string s in trams)
                    {
                        LineIdentifier li = new LineIdentifier(context);
                        li.SetText(s);
                        vH.TramLines.AddView(li);
                        vH.LayoutTram.Visibility = ViewStates.Visible;
                    }
                }
                else
                {
                    vH.LayoutTram.Visibility = ViewStates.Gone;
                }
                if (metros != null && metros.Count > 0)
                {
                    foreach (string s in metros)
                    {
                        LineIdentifier li = new LineIdentifier(context);
                        li.SetText(s);
                        vH.MetroLines.AddView(li);
                        vH.LayoutMetro.Visibility = ViewStates.Visible;
                    }
                }
                else
                {
                    vH.LayoutMetro.Visibility = ViewStates.Gone;
                }
                if (trains != null && trains.Count > 0)
                {
                    foreach (string s in trains)
                    {
                        LineIdentifier li = new LineIdentifier(context);
                        li.SetText(s);
                        vH.TrainLines.AddView(li);
                        vH.LayoutTrain.Visibility = ViewStates.Visible;
                    }
                }
                else
                {
                    vH.LayoutTrain.Visibility = ViewStates.Gone;
                }
                if (others != null && others.Count > 0)
                {
                    foreach (string s in others)
                    {
                        LineIdentifier li = new LineIdentifier(context);
                        li.SetText(s);
                        vH.OtherLines.AddView(li);
                        vH.LayoutOther.Visibility = ViewStates.Visible;
                    }
                }
                else
                {
                    vH.LayoutOther.Visibility = ViewStates.Gone;
                }
                // Every bind sets both the background and the check mark, so a recycled card never
                // keeps a stale highlight.
                if (SelectedPosition == position)
                {
                    vH.BaseLayout.SetCardBackgroundColor(new Color(ContextCompat.GetColor(context, Resource.Color.gray_transparent)));
                    vH.CheckMark.Visibility = ViewStates.Visible;
                }
                else
                {
                    // The unselected background comes from the theme attribute
                    // cardview_light_background. It is resolved to a color resource id and then to
                    // a color.
                    var typedValue = new TypedValue();
                    context.Theme.ResolveAttribute(Resource.Attribute.cardview_light_background, typedValue, true);
                    var color = ContextCompat.GetColor(context, typedValue.ResourceId);
                    vH.BaseLayout.SetCardBackgroundColor(color);
                    vH.CheckMark.Visibility = ViewStates.Invisible;
                }
            }
            // Route cards show the route name, the departure and arrival station names, and the
            // same pinned and selection styling as departures cards.
            if (viewHolder.ItemViewType == WidgetRouteDataType)
            {
                ConfigActivityRouteViewHolder vH = viewHolder as ConfigActivityRouteViewHolder;
                WidgetRouteData item = items[vH.AdapterPosition] as WidgetRouteData;
                //setting pinned data (like pinned current location and pinned station)
                vH.PinnedLayout.Visibility = (item.WidgetID != 0 ? ViewStates.Visible : ViewStates.Gone);
                vH.RouteName.Text = item.Name;
                vH.DepartureStationName.Text = item.DepartureName;
                vH.ArriveStationName.Text = item.ArrivalName;
                if (SelectedPosition == position)
                {
                    vH.BaseLayout.SetCardBackgroundColor(new Color(ContextCompat.GetColor(context, Resource.Color.gray_transparent)));
                    vH.CheckMark.Visibility = ViewStates.Visible;
                }
                else
                {
                    var typedValue = new TypedValue();
                    context.Theme.ResolveAttribute(Resource.Attribute.cardview_light_background, typedValue, true);
                    var color = ContextCompat.GetColor(context, typedValue.ResourceId);
                    vH.BaseLayout.SetCardBackgroundColor(color);
                    vH.CheckMark.Visibility = ViewStates.Invisible;
                }
            }
        }

        /// <summary>
        /// The count is read straight from the stored list on every call.
        /// </summary>
        public override int ItemCount
        {
            get { return items.Count; }
        }
    }
    /// <summary>
    /// Caches the views of a departures card: one row and one FlowLayout of line chips per simple
    /// mode, the title, the check mark and the pinned marker.
    /// </summary>
    public class ConfigActivityDepartureViewHolder : RecyclerView.ViewHolder
    {
        public LinearLayout LayoutBus { get; private set; }
        public LinearLayout LayoutTram { get; private set; }
        public LinearLayout LayoutMetro { get; private set; }
        public LinearLayout LayoutTrain { get; private set; }
        public LinearLayout LayoutOther { get; private set; }
        public ImageView CheckMark { get; private set; }
        public TextView StationName { get; private set; }
        public FlowLayout BusLines { get; private set; }
        public FlowLayout TramLines { get; private set; }
        public FlowLayout MetroLines { get; private set; }
        public FlowLayout TrainLines { get; private set; }
        public FlowLayout OtherLines { get; private set; }
        public AndroidX.CardView.Widget.CardView BaseLayout { get; private set; }

        public LinearLayout PinnedLayout { get; set; }
        //at List time this constructor will be called, listen how and when this function is called

        public ConfigActivityDepartureViewHolder(View itemView, Action<int> listenerClick)
            : base(itemView)
        {
            StationName = itemView.FindViewById<TextView>(Resource.Id.widget_departures_card_title);
            LayoutBus = itemView.FindViewById<LinearLayout>(Resource.Id.llBuses);
            LayoutTram = itemView.FindViewById<LinearLayout>(Resource.Id.llTrams);
            LayoutMetro = itemView.FindViewById<LinearLayout>(Resource.Id.llMetro);
            LayoutTrain = itemView.FindViewById<LinearLayout>(Resource.Id.llTrains);
            LayoutOther = itemView.FindViewById<LinearLayout>(Resource.Id.llOther);
            BusLines = itemView.FindViewById<FlowLayout>(Resource.Id.busLines);
            TramLines = itemView.FindViewById<FlowLayout>(Resource.Id.tramLines);
            MetroLines = itemView.FindViewById<FlowLayout>(Resource.Id.metroLines);
            TrainLines = itemView.FindViewById<FlowLayout>(Resource.Id.trainLines);
            OtherLines = itemView.FindViewById<FlowLayout>(Resource.Id.otherLines);
            CheckMark = itemView.FindViewById<ImageView>(Resource.Id.departures_card_checkmark);
            PinnedLayout = itemView.FindViewById<LinearLayout>(Resource.Id.widget_departures_card_pinned_layout);
            // The inflated root must itself be a CardView, otherwise this cast throws.
            BaseLayout = (AndroidX.CardView.Widget.CardView)itemView;
            // AdapterPosition is read when the click happens rather than when the holder is built,
            // so the reported position stays correct after the list shifts.
            itemView.Click += (sender, e) => listenerClick(AdapterPosition);
        }
    
    }
    /// <summary>
    /// Caches the views of a route card. As with departures cards, the root is cast to CardView and
    /// the click reports the current AdapterPosition.
    /// </summary>
    public class ConfigActivityRouteViewHolder : RecyclerView.ViewHolder
    {
        public AndroidX.CardView.Widget.CardView BaseLayout { get; private set; }
        public TextView RouteName { get; private set; }
        public TextView DepartureStationName { get; private set; }
        public TextView ArriveStationName { get; private set; }
        public LinearLayout PinnedLayout { get; set; }
        public ImageView CheckMark { get; private set; }

        //at List time this constructor will be called, listen how and when this function is called
        public ConfigActivityRouteViewHolder(View itemView, Action<int> listenerClick)
            : base(itemView)
        {
            RouteName = itemView.FindViewById<TextView>(Resource.Id.route_card_departure_time);
            DepartureStationName = itemView.FindViewById<TextView>(Resource.Id.widget_route_card_departure_station);
            ArriveStationName = itemView.FindViewById<TextView>(Resource.Id.widget_route_card_arrive_station);
            CheckMark = itemView.FindViewById<ImageView>(Resource.Id.departures_card_checkmark);
            PinnedLayout = itemView.FindViewById<LinearLayout>(Resource.Id.widget_departures_card_pinned_layout);
            BaseLayout = (AndroidX.CardView.Widget.CardView)itemView;
            itemView.Click += (sender, e) => listenerClick(AdapterPosition);
        }
    
    }
}
