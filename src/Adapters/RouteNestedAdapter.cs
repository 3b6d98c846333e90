/*
 * Binds each leg of a route (a Section) to a row showing the line badge, headsign, departure and
 * arrival place and time, and a mode icon. OnCreateViewHolder gives each RouteNestedViewHolder the
 * adapter's OnClick callback. The holder turns a tap into the row's current adapter position, and
 * OnClick passes that position to ItemClick subscribers only when the adapter was built as
 * clickable. The Section list is held by reference, so code that changes it must notify the
 * adapter itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using myDepartures.Model_HereAPI2;
using Microsoft.AppCenter.Crashes;
using Android.Content;
using Android.Graphics;
using AndroidX.RecyclerView.Widget;
using AndroidX.Core.Content;
using Android.Views;
using Android.Widget;
using myDepartures.ViewModel;

namespace myDepartures.Adapters
{
    public class RouteNestedAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
    {
        Android.Content.Context context;
        List<Section> items;
        public MainViewModel Vm => App.Locator.MainVM;
        /// <summary>
        /// Set once in the constructor; when false, taps are ignored entirely, so neither ItemClick
        /// nor SelectedPosition changes.
        /// </summary>
        private bool clickable;
        public event EventHandler<int> ItemClick;
        private bool isPerformClicked = true;

        public RouteNestedAdapter(Android.Content.Context context, List<Section> items, bool clickable)
        {
            this.context = context;
            this.items = items;
            this.clickable = clickable;
        }

        private void OnClick(int position)
        {
            if (clickable == false)
                return;

            // A tap can report -1, RecyclerView's no-position value, when the holder is detached
            // or its position is pending, so only in-range positions are refreshed; ItemClick
            // below still receives the raw value.
            if (position > -1 && position < items.Count)
                NotifyItemChanged(position);

            if (ItemClick != null)
            {
                // SelectedPosition is written only when something listens to ItemClick, and only
                // after the handlers have run, so handlers still see the previous selection.
                ItemClick(this, position);

                //Store new position
                SelectedPosition = position;

                //Recolor view of clicked item
                if (isPerformClicked == false)
                    NotifyDataSetChanged();
            }
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            int resId = Resource.Layout.RouteNestedItem;

            View itemView = LayoutInflater.From(parent.Context).
                        Inflate(resId, parent, false);
            return new RouteNestedViewHolder(itemView, OnClick);
        }

        /// <summary>
        /// -1 means nothing has been selected yet.
        /// </summary>
        public int SelectedPosition = -1;

        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder viewHolder, int position)
        {
            RouteNestedViewHolder holder = viewHolder as RouteNestedViewHolder;
            // Reads the holder's current position, which matches the position argument during a
            // normal bind.
            Section section = items[holder.AdapterPosition];

            holder.LineIdentifier.SetText(section.Transport.Name);
            holder.Headsign.Text = section.Transport.Headsign;
            holder.DepartureName.Text = section.Departure.Place.Name;
            // ToShortTimeString formats with the current culture, so the shown time follows the
            // device locale.
            holder.DepartureTime.Text = section.Departure.Time.ToShortTimeString();
            holder.ArrivalName.Text = section.Arrival.Place.Name;
            holder.ArrivalTime.Text = section.Arrival.Time.ToShortTimeString();

            // Modes outside the four listed have no icon, so a recycled row drops the previous
            // leg's icon.
            switch (section.Transport.SimpleMode)
            {
                case TransitModesSimple.bus:
                    holder.Icon.SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.icons8_bus_96));
                    break;
                case TransitModesSimple.tram:
                    holder.Icon.SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.icons8_train_96));
                    break;
                case TransitModesSimple.subway:
                    holder.Icon.SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.icons8_subway_96));
                    break;
                case TransitModesSimple.train:
                    holder.Icon.SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.icons8_train_64));
                    break;
                default:
                    holder.Icon.SetImageDrawable(null);
                    break;
            }

            try
            {
                // Only seven-character #RRGGBB strings reach ParseColor; for example "#ABC" or
                // "1A2B3C4" skip the call, and the badge keeps whatever background it already had.
                if (!String.IsNullOrEmpty(section.Transport.Color) && section.Transport.Color.Length == 7 && section.Transport.Color.First() == '#')
                {
                    Color newColor = Color.ParseColor(section.Transport.Color);
                    holder.LineIdentifier.SetBackground(newColor);
                }
            }
            catch (Exception error)
            {
                Crashes.TrackError(error);
            }
        }

        public override int ItemCount => items.Count;
    }
    public class RouteNestedViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder
    {
        public TextView DepartureName { get; private set; }
        public TextView ArrivalName { get; private set; }
        public TextView DepartureTime { get; private set; }
        public TextView ArrivalTime { get; private set; }
        public LinearLayout BaseLayout { get; private set; }
        public RelativeLayout DisableLayer { get; private set; }
        public ImageView Icon { get; private set; }
        public LineIdentifier LineIdentifier { get; private set; }
        public TextView Headsign { get; private set; }


        public RouteNestedViewHolder(View itemView, Action<int> listenerClick) : base(itemView)
        {
            DepartureName = itemView.FindViewById<TextView>(Resource.Id.departureName);
            ArrivalName = itemView.FindViewById<TextView>(Resource.Id.arrivalName);
            DepartureTime = itemView.FindViewById<TextView>(Resource.Id.departureTime);
            ArrivalTime = itemView.FindViewById<TextView>(Resource.Id.arrivalTime);
            // This BaseLayout lookup is replaced just below by the row root itself, which must be
            // a LinearLayout or the cast throws.
            BaseLayout = itemView.FindViewById<LinearLayout>(Resource.Id.baseLayout);
            DisableLayer = itemView.FindViewById<RelativeLayout>(Resource.Id.disableLayer);
            Icon = itemView.FindViewById<ImageView>(Resource.Id.imageIcon);
            LineIdentifier = itemView.FindViewById<LineIdentifier>(Resource.Id.lineIdentifier);
            Headsign = itemView.FindViewById<TextView>(Resource.Id.headsignTextView);



            //Dont send event from relativeLayout, send from item all time
            BaseLayout = (LinearLayout)itemView;

            // AdapterPosition is read when the tap happens, not when the handler is attached, so a
            // recycled or moved row reports its current position.
            itemView.Click += (sender, e) => listenerClick(AdapterPosition);
        }
    }



}
