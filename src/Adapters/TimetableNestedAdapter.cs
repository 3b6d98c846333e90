/*
 * Shows the departures from a stop, each with a line badge, headsign, time, delay and mode icon,
 * and filters them by headsign, mode or line. The adapter keeps the full list in Items and the
 * shown subset in FilteredItems, which starts as the same list. Taps on a row's icon, headsign or
 * line badge are raised as TransportTypeClick, HeadsignClick and LineIdentifierClick with the
 * tapped value, which a caller can turn into a constraint for the Filter. SuggestionsFilter always
 * filters from Items on a worker thread. It publishes on the UI thread by replacing FilteredItems
 * and rebinding every row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AppCenter.Crashes;
using Android.Content;
using Android.Graphics;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using myDepartures.Model_HereAPI2;

namespace myDepartures.Adapters
{
    public class TimetableNestedAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter, IFilterable
    {
        Android.Content.Context context;
        public List<Departure> Items;
        /// <summary>
        /// All binding and ItemCount read this list, never Items; when a filter result arrives it
        /// is replaced, not changed in place.
        /// </summary>
        public List<Departure> FilteredItems;

        public TimetableNestedAdapter(Android.Content.Context context, List<Departure> items)
        {
            this.context = context;
            this.Items = items;
            // Both fields point at the same list until the first filter result is published.
            FilteredItems = items;
        }


        public event EventHandler<string> TransportTypeClick;
        public event EventHandler<string> HeadsignClick;
        public event EventHandler<string> LineIdentifierClick;

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            int resId = Resource.Layout.TimetableNestedItem;

            View itemView = LayoutInflater.From(parent.Context).
                        Inflate(resId, parent, false);
            // The events are raised with a null sender, so handlers cannot tell which adapter sent
            // them.
            return new TimetableNestedViewHolder(itemView, (transportType) =>
                                                 {
                                                     TransportTypeClick?.Invoke(null, transportType);
                                                 }, (headsign) =>
                                                 {
                                                     HeadsignClick?.Invoke(null, headsign);
                                                 }, (lineIdentifier) =>
                                                 {
                                                     LineIdentifierClick?.Invoke(null, lineIdentifier);
                                                 });
        }

        public int SelectedPosition = -1;

        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder viewHolder, int position)
        {
            TimetableNestedViewHolder holder = viewHolder as TimetableNestedViewHolder;
            // The index is into FilteredItems, so it is the position in the filtered view, not in
            // Items.
            Departure departure = FilteredItems[holder.AdapterPosition];

            holder.LineIdentifier.SetText(departure.Transport.Name);

            holder.Headsign.Text = departure.Transport.Headsign;
            holder.DepatrureTime.Text = departure.Time.ToShortTimeString();

            try
            {
                if (!String.IsNullOrEmpty(departure.Transport.Color) && departure.Transport.Color.Length == 7 && departure.Transport.Color.First() == '#')
                {
                    Color newColor = Color.ParseColor(departure.Transport.Color);
                    holder.LineIdentifier.SetBackground(newColor);
                }
            }
            catch (Exception error)
            {
                Crashes.TrackError(error);
            }

            // Delay is treated as seconds and shown in minutes only when it is at least one minute
            // early or late: 120 gives "+2min", -120 gives "-2min" with the minus taken from the
            // number itself, and 59 hides the label.
            if (departure.Delay >= 60 || departure.Delay <= -60)
            {
                string delayText = departure.Delay > 0 ? "+" + (departure.Delay / 60) : (departure.Delay / 60).ToString();
                holder.Delay.Text = delayText + "min";
                holder.Delay.Visibility = ViewStates.Visible;
            }
            else
                holder.Delay.Visibility = ViewStates.Gone;

            // The Tag holds the same localized string that NearToMeDepartures compares against, so
            // a tapped icon can be turned back into a mode; other modes have no icon and no tag.
            switch (departure.Transport.SimpleMode)
            {
                case TransitModesSimple.bus:
                    holder.Icon.SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.icons8_bus_96));
                    holder.Icon.Tag = context.Resources.GetString(Resource.String.bus);
                    break;
                case TransitModesSimple.tram:
                    holder.Icon.SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.icons8_train_96));
                    holder.Icon.Tag = context.Resources.GetString(Resource.String.tram);
                    break;
                case TransitModesSimple.subway:
                    holder.Icon.SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.icons8_subway_96));
                    holder.Icon.Tag = context.Resources.GetString(Resource.String.subway);
                    break;
                case TransitModesSimple.train:
                    holder.Icon.SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.icons8_train_64));
                    holder.Icon.Tag = context.Resources.GetString(Resource.String.train);
                    break;
                default:
                    holder.Icon.SetImageDrawable(null);
                    holder.Icon.Tag = null;
                    break;
            }
        }

        public override int ItemCount => FilteredItems.Count;

        /// <summary>
        /// Each access returns a new filter bound to this adapter, which keeps no state between
        /// calls.
        /// </summary>
        public Android.Widget.Filter Filter => new SuggestionsFilter(this);
    }
    public class TimetableNestedViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder
    {
        public TextView Headsign { get; private set; }
        public LinearLayout BaseLayout { get; private set; }
        public ImageView Icon { get; private set; }
        public TextView Delay { get; private set; }
        public TextView DepatrureTime { get; private set; }
        public LineIdentifier LineIdentifier { get; private set; }

        public TimetableNestedViewHolder(View itemView, Action<string> transportTypeClick, Action<string> headsignClick, Action<string> lineIdentifierClick) : base(itemView)
        {
            Headsign = itemView.FindViewById<TextView>(Resource.Id.headsignTextView);
            BaseLayout = itemView.FindViewById<LinearLayout>(Resource.Id.baseLayout);
            Icon = itemView.FindViewById<ImageView>(Resource.Id.imageIcon);
            Delay = itemView.FindViewById<TextView>(Resource.Id.delayMinutes);
            DepatrureTime = itemView.FindViewById<TextView>(Resource.Id.departureTime);

            LineIdentifier = itemView.FindViewById<LineIdentifier>(Resource.Id.lineIdentifier);

            BaseLayout = (LinearLayout)itemView;

            // The adapter always passes non-null callbacks, but a holder built with null simply
            // skips that handler.
            if (transportTypeClick != null)
                Icon.Click += (sender, e) => transportTypeClick((string)Icon.Tag);
            if (headsignClick != null)
                Headsign.Click += (sender, e) => headsignClick(Headsign.Text);
            if (lineIdentifierClick != null)
                LineIdentifier.Click += (sender, e) => lineIdentifierClick(LineIdentifier.GetText());
        }
    }
    /// <summary>
    /// The constraint is a |-separated list of Key=value pairs, for example
    /// "Headsign=X|LineIdentifier=7"; keys other than Headsign, TransportType and LineIdentifier
    /// are ignored.
    /// </summary>
    class SuggestionsFilter : Android.Widget.Filter
    {
        private readonly TimetableNestedAdapter _adapter;

        public SuggestionsFilter(TimetableNestedAdapter adapter)
        {
            _adapter = adapter;
        }

        protected override FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
        {
            var returnObj = new FilterResults();

            // An empty constraint restores the full list.
            if (!string.IsNullOrEmpty(constraint.ToString()))
            {
                var constraintPairs = new List<string[]>();
                var headsign = string.Empty;
                var lineIdentifier = string.Empty;
                var transportType = string.Empty;

                var stringConstraint = constraint.ToString();
                var pairs = stringConstraint.Split('|');
                pairs.ToList().ForEach(x => constraintPairs.Add(x.Split('=')));

                // If a key appears twice, the later pair wins.
                for (int i = 0; i < constraintPairs.Count; i++)
                {
                    switch (constraintPairs[i][0])
                    {
                        case "Headsign":
                            headsign = constraintPairs[i][1];
                            break;
                        case "TransportType":
                            transportType = constraintPairs[i][1];
                            break;
                        case "LineIdentifier":
                            lineIdentifier = constraintPairs[i][1];
                            break;
                    }
                }


                // Filtering always starts from the full Items list, so each call replaces the
                // previous filter rather than narrowing it further.
                var values = _adapter.Items;

                // Headsign and line name must match exactly, including case; the filters combine,
                // so "Headsign=X|LineIdentifier=7" keeps only departures that meet both.
                if (!string.IsNullOrEmpty(headsign))
                    values = values.Where(x => x.Transport.Headsign == headsign)?.ToList();

                if (!string.IsNullOrEmpty(transportType))
                {
                    // The mode name is compared without regard to case against the chip labels
                    // NearToMeDepartures sets; a name matching no mode leaves the list
                    // unfiltered by mode.
                    var mode = TransitModesSimple.other;

                    if (transportType.Equals(Android.App.Application.Context.Resources.GetString(Resource.String.nearToMe_depLoc_Filter_TransportType_bus), StringComparison.OrdinalIgnoreCase))
                        mode = TransitModesSimple.bus;

                    if (transportType.Equals(Android.App.Application.Context.Resources.GetString(Resource.String.nearToMe_depLoc_Filter_TransportType_tram), StringComparison.OrdinalIgnoreCase))
                        mode = TransitModesSimple.tram;

                    if (transportType.Equals(Android.App.Application.Context.Resources.GetString(Resource.String.nearToMe_depLoc_Filter_TransportType_subway), StringComparison.OrdinalIgnoreCase))
                        mode = TransitModesSimple.subway;

                    if (transportType.Equals(Android.App.Application.Context.Resources.GetString(Resource.String.nearToMe_depLoc_Filter_TransportType_train), StringComparison.OrdinalIgnoreCase))
                        mode = TransitModesSimple.train;

                    // Because other doubles as the no-match value, a constraint can never select
                    // departures whose mode is other.
                    if (mode != TransitModesSimple.other)
                        values = values.Where(x => x.Transport.SimpleMode == mode)?.ToList();
                }

                if (!string.IsNullOrEmpty(lineIdentifier))
                    values = values.Where(x => x.Transport.Name == lineIdentifier)?.ToList();


                // The list crosses to PublishResults as a Java array, because FilterResults.Values
                // holds a Java object.
                returnObj.Values = Java.Lang.Object.FromArray(values.ToArray());
                returnObj.Count = values.Count();
            }
            else
            {
                returnObj.Values = Java.Lang.Object.FromArray(_adapter.Items.ToArray());
                returnObj.Count = _adapter.Items.Count;
            }

            return returnObj;
        }

        /// <summary>
        /// Runs on the UI thread after PerformFiltering and copies the array back into a new list,
        /// so FilteredItems is no longer the same list as Items after any filter, even an empty
        /// one.
        /// </summary>
        protected override void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results)
        {

            var returnList = new List<Departure>();
            for (var i = 0; i < results.Values.ToArray<Departure>().Length; i++)
                returnList.Add(results.Values.ToArray<Departure>()[i]);

            _adapter.FilteredItems = returnList;
            // Every row is rebound because the new subset can differ at any position.
            _adapter.NotifyDataSetChanged();
        }
    }



}
