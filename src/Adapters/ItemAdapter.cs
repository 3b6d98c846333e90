/*
 * Shows a list of widget cards in a RecyclerView, each built from a WidgetBaseData in a shared
 * ObservableCollection. Departures items and route items get their own card layout and view
 * holder. Each card holds a nested list whose layout is frozen: up to five departures, or up to
 * three routes sorted by time. View holders pass clicks, long clicks and the card's button press
 * back as adapter positions. The adapter records SelectedPosition and raises its public events.
 * onItemMove reorders the collection in place and tells the RecyclerView, so drag-reordering keeps
 * data and screen in step.
 */
using AndroidX.RecyclerView.Widget;
using Android.Content;
using System;
using AndroidX.AppCompat.Widget;
using Android.Views;
using System.Collections.ObjectModel;
using myDepartures.Model;
using Android.Widget;
using Xamarin.Essentials;
using Android.Graphics.Drawables;
using Android.Graphics;
using myDepartures.Fragments;
using System.Collections.Generic;
using MvvmHelpers.Commands;
using myDepartures.Model_HereAPI2;
using myDepartures.ViewModel;
using System.Linq;

namespace myDepartures.Adapters
{
    
    /// <summary>
    /// View holder for a line row with an identifier, long name, icon, disable overlay and
    /// checkbox; a tap on the row or on the checkbox reports the same position.
    /// </summary>
    public class ItemNestedViewHolder: RecyclerView.ViewHolder
    {
        public LineIdentifier LineIdentifier { get; private set; }
        public TextView LongName { get; private set; }
        public RelativeLayout BaseLayout { get; private set; }
        public RelativeLayout DisableLayer { get; private set; } 
        public ImageView Icon { get; private set; }
        public Google.Android.Material.CheckBox.MaterialCheckBox LineSelected { get; set; }
        
        public ItemNestedViewHolder(View itemView, Action<int> listenerClick) : base(itemView)
        {
            LineIdentifier = itemView.FindViewById<LineIdentifier>(Resource.Id.lineIndetifier);

            LongName = itemView.FindViewById<TextView>(Resource.Id.longName);
            BaseLayout = itemView.FindViewById<RelativeLayout>(Resource.Id.linesBaseLayout);
            DisableLayer = itemView.FindViewById<RelativeLayout>(Resource.Id.disableLayer);
            Icon = itemView.FindViewById<ImageView>(Resource.Id.icon);
            LineSelected = itemView.FindViewById<Google.Android.Material.CheckBox.MaterialCheckBox>(Resource.Id.lineSelected);


            // Replaces the looked-up BaseLayout with the root view itself, so the row's root must
            // be a RelativeLayout or this cast throws InvalidCastException.
            BaseLayout = (RelativeLayout)itemView;

            // With a null listener the row is built without any click handlers.
            if (listenerClick != null)
            {
                // AdapterPosition is read when the click happens, not when the holder is built, so
                // a moved or recycled row reports its current position.
                itemView.Click += (sender, e) => listenerClick(base.AdapterPosition);
                LineSelected.Click += (sender, e) => listenerClick(base.AdapterPosition);
            }

        }

    }



    public class ItemAdapter: RecyclerView.Adapter
    {
        
        Android.Widget.PopupMenu contextMenu;

        public event EventHandler<int> ItemClick;
        public event EventHandler<int> ItemLongClick;
        public event EventHandler<int> ShowNextDeparturesClick;
       
        Context context;


        /// <summary>
        /// The full rebind after a selection change in OnClick and OnLongClick runs only while this
        /// is false.
        /// </summary>
        bool isPerformClicked = true;
        /// <summary>
        /// -1 means no card is selected; OnClick and OnLongClick overwrite it with the clicked
        /// position.
        /// </summary>
        public int SelectedPosition = -1;
        ObservableCollection<WidgetBaseData> items;
        /// <summary>
        /// Resolved through App.Locator on every access rather than held in a field.
        /// </summary>
        public MainViewModel Vm => App.Locator.MainVM;
        /// <summary>
        /// Keeps a reference to the caller's collection, so ItemCount and binding always read its
        /// current contents; the adapter does not listen to its change events, so changes made
        /// elsewhere need a Notify call to appear.
        /// </summary>
        public ItemAdapter(Context context, ObservableCollection<WidgetBaseData> items, RecyclerView recyclerView)
        {
            this.context = context;

            this.items = items;

        }

       /// <summary>
       /// Does nothing at all when ItemClick has no subscribers, not even update SelectedPosition;
       /// otherwise the event is raised before the selection is stored.
       /// </summary>
       void OnClick(int position)
       {
            if (ItemClick != null)
            {
                ItemClick(this, position);
                SelectedPosition = position;
                if (isPerformClicked == false)
                {
                    NotifyDataSetChanged();

                }
            }

       }
       
        /// <summary>
        /// Updates the selection only when it changes, but raises ItemLongClick on every long
        /// click; with no subscribers the null-conditional call is skipped.
        /// </summary>
        void OnLongClick(int position)
        {
            if (SelectedPosition != position)
            {
                SelectedPosition = position;

                if (isPerformClicked == false)
                {
                    NotifyDataSetChanged();
                }
            }

            ItemLongClick?.Invoke(this, position);

        }

        /// <summary>
        /// Picks the card kind from the runtime type of the item; any other WidgetBaseData maps to
        /// WidgetType.Empty.
        /// </summary>
        public override int GetItemViewType(int position)
        {

            if (items[position] is WidgetDeparturesData)
                return (int)WidgetType.Departures;
            else if (items[position] is WidgetRouteData)
                return (int)WidgetType.Route;

            else
                return (int)WidgetType.Empty;

        }

        void OnShowNextDeparturesClick(int position)
        {
            ShowNextDeparturesClick?.Invoke(this, position);
        }


        /// <summary>
        /// Inflates with attachToRoot false because RecyclerView attaches the view itself; only
        /// Departures and Route get a holder, and other view types yield null.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            int layoutId = 0;
            switch (viewType)
            {
                case (int)WidgetType.Departures:
                    layoutId = Resource.Layout.timetable_widget_card;
                    View departuresItemView = LayoutInflater.From(parent.Context).Inflate(layoutId, parent, false);
                    return new DeparturesItemViewHolder(departuresItemView, OnClick, OnLongClick, OnShowNextDeparturesClick);

                case (int)WidgetType.Route:
                    layoutId = Resource.Layout.route_widget_card;
                    View routeItemView = LayoutInflater.From(parent.Context).Inflate(layoutId, parent, false);
                    return new RouteItemViewHolder(routeItemView, OnClick, OnLongClick, OnShowNextDeparturesClick);

                default: return null;
            }
           
          
        }
        /// <summary>
        /// Both branches read the item through the holder's AdapterPosition rather than the
        /// position argument.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {

            if (viewHolder.ItemViewType == (int)WidgetType.Departures)
            {
                DeparturesItemViewHolder depVH = viewHolder as DeparturesItemViewHolder;
                var item = items[depVH.AdapterPosition] as WidgetDeparturesData;

                

                depVH.StationName.Text = item.Name;
                // Label from resources, then ": ", then the update time in the current culture's
                // short time format, for example "…: 14:05".
                depVH.UpdateTime.Text = context.Resources.GetString(Resource.String.label_update_time) + ": " + item?.UpdateTime.ToShortTimeString();

                if (item != null) 
                {
                    // A new layout manager and nested adapter are made on every bind, replacing
                    // whatever a recycled holder carried.
                    RecyclerView.LayoutManager layoutManager = new LinearLayoutManager(context, RecyclerView.Vertical, false);
                    depVH.LinesList.SetLayoutManager(layoutManager);

                    List<Departure> departures;
                    // With 8 departures, Take(5) copies the first five into a new list; with 5 or
                    // fewer, the item's own list instance goes to the nested adapter.
                    if (item.RequestedDepartures.Count > 5)
                        departures = item.RequestedDepartures.Take(5).ToList();
                    else
                        departures = item.RequestedDepartures;

                    // Switches between the departures view and the no-station placeholder; the
                    // nested list is still filled in both cases.
                    if (item.IsSomeStopEnabled)
                    {
                        depVH.DataLayout.Visibility = ViewStates.Visible;
                        depVH.NoStationLayout.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        depVH.DataLayout.Visibility = ViewStates.Gone;
                        depVH.NoStationLayout.Visibility = ViewStates.Visible;
                    }



                    TimetableNestedAdapter itemNest = new TimetableNestedAdapter(context, departures);
                    depVH.LinesList.SetAdapter(itemNest);
                    // Suppressing layout stops the nested list from laying out and scrolling, so
                    // it stays fixed content inside the card.
                    depVH.LinesList.SuppressLayout(true);
                }
            }

            if (viewHolder.ItemViewType == (int)WidgetType.Route)
            {
                RouteItemViewHolder rItemViewHolder = viewHolder as RouteItemViewHolder;
                var item = items[rItemViewHolder.AdapterPosition] as WidgetRouteData;

                rItemViewHolder.RouteName.Text = item.Name;
                rItemViewHolder.UpdateTime.Text = context.Resources.GetString(Resource.String.label_update_time) + ": " + item?.UpdateTime.ToShortTimeString();

                if (item != null)
                {
                    RecyclerView.LayoutManager layoutManager = new LinearLayoutManager(context, RecyclerView.Vertical, false);
                    rItemViewHolder.RouteList.SetLayoutManager(layoutManager);

                    List<Route> routes;
                    // Takes the first three routes in stored order and only then sorts them:
                    // routes leaving at 9:00, 8:00, 7:00, 6:00 give 7:00, 8:00, 9:00, and the 6:00
                    // route is dropped.
                    if(item.Routes.Count > 3)
                        routes = item.Routes.Take(3).ToList(); 
                    else
                        routes = item.Routes.ToList();

                    // Both branches build a new list, so this sort never reorders item.Routes;
                    // OrderBy keeps equal departure times in their existing order.
                    routes = routes.OrderBy(x => x.DepartureTime).ToList();

                    RouteSimplifiedAdapter itemNest = new RouteSimplifiedAdapter(context, routes);
                    rItemViewHolder.RouteList.SetAdapter(itemNest);
                    rItemViewHolder.RouteList.SuppressLayout(true);
                }
            }
        }

        /// <summary>
        /// Matches the EventHandler signature so it can be subscribed directly; it does nothing if
        /// no menu is set.
        /// </summary>
        public void DestroyContextMenu(object sender, System.EventArgs e)
        {
            contextMenu?.Dismiss();
        }

        /// <summary>
        /// ObservableCollection.Move removes and then reinserts, so [A,B,C,D] moved 0→2 becomes
        /// [B,C,A,D]; indexes outside the collection throw ArgumentOutOfRangeException before any
        /// notify.
        /// </summary>
        public void onItemMove(int fromPosition, int toPosition)
        {

            items.Move(fromPosition, toPosition);


            NotifyItemMoved(fromPosition, toPosition);
        }


        /// <summary>
        /// Read live from the collection, so it reflects changes at once even when no notify has
        /// been sent.
        /// </summary>
        public override int ItemCount
        {
            get { return items.Count; }
        }




    }

    /// <summary>
    /// Card holder for departures; its three callbacks are invoked without null checks, so each
    /// must be non-null or the matching tap throws.
    /// </summary>
    public class DeparturesItemViewHolder : RecyclerView.ViewHolder
    {
        public TextView StationName { get; private set; }       
        public AndroidX.CardView.Widget.CardView BaseLayout { get; private set; }
        public RecyclerView LinesList { get; private set; }
        public Google.Android.Material.Button.MaterialButton ShowNextDepartures { get; private set; }
        public LinearLayout DataLayout { get; private set; }
        public LinearLayout NoStationLayout { get; private set; }
        public TextView UpdateTime { get; private set; }


        public DeparturesItemViewHolder(View itemView, Action<int> listenerClick, Action<int> listenerLongClick, Action<int> listenerShowNextDeparturesClick) : base(itemView)
        {
            DataLayout = itemView.FindViewById<LinearLayout>(Resource.Id.dataLayout);
            NoStationLayout = itemView.FindViewById<LinearLayout>(Resource.Id.noStationLayout);
            StationName = itemView.FindViewById<TextView>(Resource.Id.stationName);
            BaseLayout = itemView.FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.constraintLayout);
            LinesList = itemView.FindViewById<RecyclerView>(Resource.Id.linesList);
            ShowNextDepartures = itemView.FindViewById<Google.Android.Material.Button.MaterialButton>(Resource.Id.showNextDepartures);
            UpdateTime = itemView.FindViewById<TextView>(Resource.Id.updateTime);

            // Root of timetable_widget_card must be a CardView, because this cast replaces the
            // looked-up BaseLayout.
            BaseLayout = (AndroidX.CardView.Widget.CardView)itemView;

            itemView.LongClick += (sender, e) => listenerLongClick(base.AdapterPosition);
            itemView.Click += (sender, e) => listenerClick(base.AdapterPosition);

            // The next-departures button reports its card's position through the third callback.
            ShowNextDepartures.Click += (sender, e) => listenerShowNextDeparturesClick(base.AdapterPosition);

        }
    }

    /// <summary>
    /// Card holder for routes, built like the departures holder; the adapter passes
    /// OnShowNextDeparturesClick as the detail callback, so ShowDetail presses raise
    /// ShowNextDeparturesClick.
    /// </summary>
    public class RouteItemViewHolder : RecyclerView.ViewHolder
    {
        public TextView RouteName { get; private set; }
        public AndroidX.CardView.Widget.CardView BaseLayout { get; private set; }
        public RecyclerView RouteList { get; private set; }
        public Google.Android.Material.Button.MaterialButton ShowDetail { get; private set; }
        public LinearLayout DataLayout { get; private set; }
        public TextView UpdateTime { get; private set; }


        public RouteItemViewHolder(View itemView, Action<int> listenerClick, Action<int> listenerLongClick, Action<int> listenerShowDetailClick) : base(itemView)
        {
            DataLayout = itemView.FindViewById<LinearLayout>(Resource.Id.dataLayout);
            RouteName = itemView.FindViewById<TextView>(Resource.Id.routeName);
            BaseLayout = itemView.FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.constraintLayout);
            RouteList = itemView.FindViewById<RecyclerView>(Resource.Id.routeList);
            ShowDetail = itemView.FindViewById<Google.Android.Material.Button.MaterialButton>(Resource.Id.showDetail);
            UpdateTime = itemView.FindViewById<TextView>(Resource.Id.updateTime);

            // Root of route_widget_card must be a CardView or this cast throws.
            BaseLayout = (AndroidX.CardView.Widget.CardView)itemView;

            itemView.LongClick += (sender, e) => listenerLongClick(base.AdapterPosition);
            itemView.Click += (sender, e) => listenerClick(base.AdapterPosition);
            ShowDetail.Click += (sender, e) => listenerShowDetailClick(base.AdapterPosition);


        }
    }
}
