/*
 * Fills a RecyclerView with one card per board entry, showing the station name, its distance from
 * UserLocation and a nested list of the distinct transports departing there. Rows are BoardItem
 * layouts held by BoardViewHolder, which sends a tap on the whole card back to OnClick with the
 * holder's current position. OnClick redraws that row and passes the position on to ItemClick.
 * UserLocation is set by the caller, and the items list stays the caller's own object.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Util;
using Android.Widget;
using Android.Content;
using Android.Views;
using AndroidX.AppCompat.App;
using Android.Graphics;
using myDepartures.Fragments;
using AndroidX.AppCompat.Widget;
using Xamarin.Essentials;
using AndroidX.RecyclerView.Widget;
using Microsoft.AppCenter.Crashes;
using Android.Gms.Maps.Model;
using AndroidX.CardView.Widget;

namespace myDepartures.Adapters
{
    public class BoardAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Raised from OnClick with the tapped adapter position; that position can be -1 when the
        /// holder was no longer bound at tap time.
        /// </summary>
        public event EventHandler<int> ItemClick;
        bool isPerformClicked = true;
        List<Model_HereAPI2.Board> items;
        public LatLng UserLocation;
        Context context;

        public int SelectedPosition = -1;

        public BoardAdapter(Context context, List<Model_HereAPI2.Board> items, RecyclerView recyclerView)
        {
            this.context = context;
            this.items = items;
        }

        // Raise an event when the item-click takes place:
        void OnClick(int position)
        {
            // The range check keeps NotifyItemChanged off a stale position such as -1, but
            // subscribers below still receive that position unchanged.
            if (position > -1 && position < items.Count)
            {
                NotifyItemChanged(position);
            }

            if (ItemClick != null)
            {
                ItemClick(this, position);
                if (!isPerformClicked)
                {
                    NotifyDataSetChanged();
                }
            }
        }
        void OnFilterClick(int position)
        {
            if (position > -1 && position < items.Count)
            {
                NotifyItemChanged(position);
            }
        }
        void OnSelectAllClick(int position)
        {
            if (position > -1 && position < items.Count)
            {
                NotifyDataSetChanged();
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            int layoutResource = Resource.Layout.BoardItem;

            View itemView = LayoutInflater.From(parent.Context).
                        Inflate(layoutResource, parent, false);

            return new BoardViewHolder(itemView, OnClick, OnFilterClick, OnSelectAllClick);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            var boardViewHolder = viewHolder as BoardViewHolder;
            var item = items[boardViewHolder.AdapterPosition];

            boardViewHolder.StationName.Text = item.Place.Name;

            double? distance = null;
            try
            {
                // An unset UserLocation or missing coordinates throw here; the error is reported
                // and the distance is cleared.
                distance = HaversineFormula.CalculateDistance(false, item.Place.Location.Lat, item.Place.Location.Lng, UserLocation.Latitude, UserLocation.Longitude) * 1000;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            if (distance != null)
            {
                // Rounded to the nearest 10 m: for example, 1234.6 km×1000 → 123.46 → 123 → 1230.
                boardViewHolder.StationDistance.Text = Math.Round((double)distance / 10, 0) * 10 + context.Resources.GetString(Resource.String.meters);
            }
            else
            {
                // A failed calculation clears the text a recycled holder may still show.
                boardViewHolder.StationDistance.Text = string.Empty;
            }

            // Each bind gives the nested list a fresh vertical, non-reversed layout manager,
            // replacing the one a recycled holder carried.
            RecyclerView.LayoutManager layoutManager = new LinearLayoutManager(context, LinearLayoutManager.Vertical, false);
            boardViewHolder.LinesList.SetLayoutManager(layoutManager);

            // When Departures is null, transportList is null and the flag loop is skipped. Only
            // this name-sorted list has IsEnbledOnWidget set on its elements; it is not the list
            // the nested adapter is given.
            List<Model_HereAPI2.Transport> transportList = item.Departures?.Select(x => x.Transport)?.Distinct(new DistinctDepartureComparer())?.OrderBy(x => x.Name)?.ToList();
            transportList?.ForEach(x => x.IsEnbledOnWidget = true);


            // The nested adapter gets the distinct transports in departure order, not sorted by
            // name.
            StationNestedAdapter adapter = new StationNestedAdapter(context, item.Departures?.Select(x => x.Transport)?.Distinct(new DistinctDepartureComparer())?.ToList(), false);
            boardViewHolder.LinesList.SetAdapter(adapter);


            // Layout and scroll calls on the nested list are suppressed from here on, and nothing
            // here turns them back on.
            boardViewHolder.LinesList.SuppressLayout(true);
        }



        /// <summary>
        /// Reads the caller's list on every call, so additions or removals show once the caller
        /// sends the matching notify call.
        /// </summary>
        public override int ItemCount => items.Count;
    }
    public class BoardViewHolder : RecyclerView.ViewHolder
    {
        public TextView StationName { get; private set; }
        public TextView StationDistance { get; private set; }
        public CardView BaseLayout { get; private set; }

        public RecyclerView LinesList { get; private set; }

        public BoardViewHolder(View itemView, Action<int> listenerClick, Action<int> listenerFilterClick, Action<int> listenerSelectAllClick)
        : base(itemView)
        {
            StationName = itemView.FindViewById<TextView>(Resource.Id.stationName);
            StationDistance = itemView.FindViewById<TextView>(Resource.Id.stationDistance);
            BaseLayout = itemView.FindViewById<CardView>(Resource.Id.baseLayout);
            LinesList = itemView.FindViewById<RecyclerView>(Resource.Id.linesList);

            // Replaces the baseLayout lookup with the row root itself; the cast needs the
            // BoardItem layout's root element to be a CardView.
            BaseLayout = (CardView)itemView;

            // AdapterPosition is read at tap time, so the callback gets the row's current place
            // even after items have moved.
            itemView.Click += (sender, e) => listenerClick(AdapterPosition);
        }
    }
}
