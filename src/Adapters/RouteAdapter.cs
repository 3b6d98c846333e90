/*
 * Shows a list of Route objects as cards, each with the route name, a formatted duration and a
 * nested list of its transit sections. The nested list is drawn by RouteNestedAdapter. Clicking a
 * card goes through OnClick, which records SelectedPosition, refreshes that card and raises
 * ItemClick. A click inside a nested list refreshes the card at SelectedPosition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Internal;
using myDepartures.Model;
using myDepartures.Model_HereAPI2;
using myDepartures.ViewModel;
using Microsoft.AppCenter.Crashes;

namespace myDepartures.Adapters
{
    public class RouteAdapter : RecyclerView.Adapter
    {
        private Context context;
        private List<Route> items;
        private bool isPerformClicked= true;
        public MainViewModel Vm { get => App.Locator.MainVM; }
        /// <summary>
        /// -1 means nothing is selected. OnClick only stores positions inside the list range.
        /// </summary>
        public int SelectedPosition = -1;
        public event EventHandler<int> ItemClick;

        public RouteAdapter(Context context, List<Route> items)
        {
            this.context = context;
            this.items = items;
        }
        /// <summary>
        /// A click outside 0..Count-1 changes no selection, but ItemClick is still raised with that
        /// position when a subscriber exists.
        /// </summary>
        void OnClick(int position)
        {
            if (position > -1 && position < items.Count)
            {
                SelectedPosition = position;
                NotifyItemChanged(position);
            }
            if (ItemClick != null)
            {
                ItemClick(this, position);
                if(!isPerformClicked)
                    NotifyDataSetChanged();
            }
        }
        void OnFilterClick(int position)
        {
            if (position > -1 && position < items.Count)
            NotifyItemChanged(position);
        }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            int layoutID = Resource.Layout.route_data_card_with_caption_layout_simplify;
            View view = LayoutInflater.From(parent.Context)
                .Inflate(layoutID, parent, false);
            return new RouteViewHolder(view, OnClick, OnFilterClick);

        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            RouteViewHolder vH = viewHolder as RouteViewHolder;
            Route item = items[vH.AdapterPosition];

            vH.RouteName.Text = item.RouteName;
            // Hours are shown only when nonzero. For example, 1 h 25 min gives "1" + Hour + "25" +
            // MinuteTiny, and 0 h 40 min gives "40" + MinuteTiny. TimeSpan.Hours is the hours
            // component, so whole days are not included.
            string txt = (item.Duration.Hours > 0 ? item.Duration.Hours + context.GetString(Resource.String.Hour) + item.Duration.Minutes + context.GetString(Resource.String.MinuteTiny) : item.Duration.Minutes + context.GetString(Resource.String.MinuteTiny));
            vH.Duration.Text = txt;
            // A new layout manager and a new nested adapter are built on every bind, so a recycled
            // card always shows the sections of its current route.
            RecyclerView.LayoutManager layoutManager = new LinearLayoutManager(context, LinearLayoutManager.Vertical, false);
            vH.RoutesList.SetLayoutManager(layoutManager);
            RouteNestedAdapter adap = new RouteNestedAdapter(context,item.SectionsTransitOnly, true);
            vH.RoutesList.SetAdapter(adap);
            // A click on a nested section rebinds the currently selected outer card, if there is a
            // selection within range.
            adap.ItemClick += (object sender, int e) => {
                if (SelectedPosition > -1 && SelectedPosition < items.Count)
                    NotifyItemChanged(SelectedPosition);
            };
        }

        public override int ItemCount
        {
            get { return items.Count; }
        }
    }
    /// <summary>
    /// Caches a route card's views. The root view is cast to CardView and overwrites the BaseLayout
    /// found by id, so the layout root must be a CardView.
    /// </summary>
    public class RouteViewHolder : RecyclerView.ViewHolder
    {
        public AndroidX.CardView.Widget.CardView BaseLayout { get; private set; }
        public RecyclerView RoutesList { get; private set; }
        public TextView RouteName { get; private set; }
        public TextView Duration { get; private set; }
        //at List time this constructor will be called, listen how and when this function is called
        public RouteViewHolder(View itemView, Action<int> listenerClick, Action<int> listenerFilterClick)
            : base(itemView)
        {
            BaseLayout = itemView.FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.base_card_view);
            RoutesList = itemView.FindViewById<RecyclerView>(Resource.Id.route_card_lines);
            RouteName = itemView.FindViewById<TextView>(Resource.Id.route_card_departure_time);
            Duration = itemView.FindViewById<TextView>(Resource.Id.routes_card_duration);
            BaseLayout = (AndroidX.CardView.Widget.CardView)itemView;
            // The position is read at click time, and OnClick range-checks it.
            itemView.Click += (sender, e) => listenerClick(AdapterPosition);
        }
    }
}
