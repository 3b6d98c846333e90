/*
 * Shows routes as compact cards: departure time, duration, station names joined with " - ", and a
 * wrapping row of line chips. Each transit section adds one chip, with a mode icon in front
 * whenever its mode differs from the previous section. Clicks take the same path as in
 * RouteAdapter: OnClick records a position within range as SelectedPosition, refreshes that card
 * and raises ItemClick.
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
    public class RouteSimplifiedAdapter : RecyclerView.Adapter
    {
        private Context context;
        private List<Route> items;
        private bool isPerformClicked = true;
        public MainViewModel Vm { get => App.Locator.MainVM; }
        public int SelectedPosition = -1;
        public event EventHandler<int> ItemClick;

        public RouteSimplifiedAdapter(Context context, List<Route> items)
        {
            this.context = context;
            this.items = items;
        }
        /// <summary>
        /// The range check guards only the selection. ItemClick receives the raw position even when
        /// it is out of range.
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
                if (!isPerformClicked)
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
            
            int layoutID = Resource.Layout.route_data_detailed_card_simplified;
            View view = LayoutInflater.From(parent.Context)
                .Inflate(layoutID, parent, false);
            return new RouteSimplifiedViewHolder(view, OnClick, OnFilterClick);
        }

        /// <summary>
        /// Each bind clears and rebuilds the line chips, so recycled cards show only the chips of
        /// the current route.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            RouteSimplifiedViewHolder vH = viewHolder as RouteSimplifiedViewHolder;
            Route item = items[vH.AdapterPosition];

            vH.DepartureTime.Text = item.DepartureTime.ToShortTimeString();
            // Unlike RouteAdapter, a space separates hours from minutes. For example, 2 h 5 min
            // gives "2" + Hour + " 5" + MinuteTiny.
            string txt = (item.Duration.Hours > 0 ? item.Duration.Hours + context.GetString(Resource.String.Hour) + " " + item.Duration.Minutes + context.GetString(Resource.String.MinuteTiny) : item.Duration.Minutes + context.GetString(Resource.String.MinuteTiny));
            vH.Duration.Text = txt;
            // For example, stations A, B and C give "A - B - C".
            string stations = string.Join(" - ",item.StationNames );
            vH.Stations_txt.Text = stations;
            // Starting at other means the first section gets an icon unless its own mode is other.
            TransitModesSimple previousMode = TransitModesSimple.other;
            vH.LinesLayout.RemoveAllViews();
            foreach (Section s in item.SectionsTransitOnly)
            {
                LinearLayout lineIdLayout = new LinearLayout(context);
                lineIdLayout.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                lineIdLayout.Orientation = Orientation.Horizontal;
                // An icon is drawn only when the mode changes. For example, sections bus 12, bus
                // 34 and tram 5 produce icon+12, 34, icon+5.
                if (previousMode != s.Transport.SimpleMode)
                {
                    ImageView ic = new ImageView(context);
                    LinearLayout.LayoutParams p = new LinearLayout.LayoutParams(DpToPix.DpToPx(20, context), DpToPix.DpToPx(20, context));
                    p.Gravity = GravityFlags.Center;
                    // SetForegroundGravity is called only on API 23 (M) and later.
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                    {
                        ic.SetForegroundGravity(GravityFlags.Center);
                    }
                    ic.SetAdjustViewBounds(true);
                    ic.LayoutParameters = p;
                    if (s.Transport.SimpleMode == TransitModesSimple.bus)
                    {
                        ic.SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.bus_image));
                    }
                    if (s.Transport.SimpleMode == TransitModesSimple.tram)
                    {
                        ic.SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.tram_image));
                    }
                    if (s.Transport.SimpleMode == TransitModesSimple.train)
                    {
                        ic.SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.train_image));
                    }
                    if (s.Transport.SimpleMode == TransitModesSimple.subway)
                    {
                        ic.SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.metro_image));
                    }
                    // Only bus, tram, train and subway set a drawable, so a section of mode other
                    // gets a chip but no icon.
                    if (ic.Drawable != null)
                        lineIdLayout.AddView(ic);
                }
                LineIdentifier li = new LineIdentifier(context);
                li.SetText(s.Transport.Name);
                try
                {
                    // Only strings of the form "#RRGGBB" (7 characters starting with '#') are
                    // parsed. Anything else leaves the chip's default background.
                    if (!string.IsNullOrEmpty(s.Transport.Color) && s.Transport.Color.Length == 7 && s.Transport.Color.First() == '#')
                    {
                        Color c = Android.Graphics.Color.ParseColor(s.Transport.Color);
                        li.SetBackground(c);
                    }
                }
                catch (Exception ex)
                {
                    // A parse failure is reported to App Center. The chip is still added, with its
                    // default background.
                    Crashes.TrackError(ex);
                }
                lineIdLayout.AddView(li);
                vH.LinesLayout.AddView(lineIdLayout);
                // Updated after every section, so the icon rule compares each section with the one
                // just before it.
                previousMode = s.Transport.SimpleMode;
            }
        }

        public override int ItemCount
        {
            get { return items.Count; }
        }
    }
    /// <summary>
    /// Caches the views of a compact route card.
    /// </summary>
    public class RouteSimplifiedViewHolder : RecyclerView.ViewHolder
    {
        public LinearLayout BaseLayout { get; private set; }
        public FlowLayout LinesLayout { get; private set; }
        public RecyclerView RoutesList { get; private set; }
        public TextView DepartureTime { get; private set; }
        public TextView Duration { get; private set; }
        public TextView Stations_txt { get; private set; }
        //at List time this constructor will be called, listen how and when this function is called
        public RouteSimplifiedViewHolder(View itemView, Action<int> listenerClick, Action<int> listenerFilterClick)
            : base(itemView)
        {
            DepartureTime = itemView.FindViewById<TextView>(Resource.Id.routes_card_departure_time);
            Duration = itemView.FindViewById<TextView>(Resource.Id.routes_card_duration);
            Stations_txt = itemView.FindViewById<TextView>(Resource.Id.routes_card_stations_txt);
            BaseLayout = itemView.FindViewById<LinearLayout>(Resource.Id.base_card_view);
            LinesLayout = itemView.FindViewById<FlowLayout>(Resource.Id.routes_card_lines_layout);
            // The root view is cast to LinearLayout, replacing the view found by id, so the layout
            // root must be a LinearLayout.
            BaseLayout = (LinearLayout)itemView;
            // The click reports AdapterPosition as read at click time.
            itemView.Click += (sender, e) => listenerClick(AdapterPosition);

        }
    }
}
