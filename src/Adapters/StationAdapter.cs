/*
 * Shows saved stations as cards, each with a checkbox, a close-filter button, a Select all
 * checkbox and a nested list of the station's lines. Every bind builds a fresh
 * StationNestedAdapter over the station's own Transports list. Line toggles made in that nested
 * list therefore change the same Transport objects this adapter reads. The three taps from
 * StationViewHolder come back as OnClick, OnFilterClick and OnSelectAllClick. Each one changes
 * station or line state and then asks RecyclerView to rebind, and the bind derives all visible
 * state from the models.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Android.Content;
using Android.Graphics;
using AndroidX.CardView.Widget;
using Google.Android.Material.CheckBox;
using Google.Android.Material.Button;
using AndroidX.RecyclerView.Widget;
using AndroidX.Core.Content;
using Android.Views;
using Android.Widget;
using myDepartures.Model_HereAPI2;
using myDepartures.ViewModel;

namespace myDepartures.Adapters
{
    public class StationAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
    {
        Android.Content.Context context;
        /// <summary>
        /// The collection is read by reference and the adapter does not subscribe to its change
        /// events, so the owner must notify the adapter after adding or removing stations.
        /// </summary>
        ObservableCollection<Station> items;
        public MainViewModel Vm => App.Locator.MainVM;
        public event EventHandler<int> ItemClick;
        private bool isPerformClicked = true;

        public StationAdapter(Android.Content.Context context, ObservableCollection<Station> items, AndroidX.RecyclerView.Widget.RecyclerView recyclerView)
        {
            this.context = context;
            this.items = items;
        }

        /// <summary>
        /// Tapping the station checkbox toggles filter mode for that card and records it as
        /// SelectedPosition.
        /// </summary>
        private void OnClick(int position)
        {
            if (position > -1 && position < items.Count)
            {
                SelectedPosition = position;
                // FilterMode is flipped rather than set, so a second tap on the same card leaves
                // filter mode; the rebind then sets Checked back from IsEnbledOnWidget, which this
                // tap does not change.
                items[position].FilterMode = !items[position].FilterMode;
                NotifyItemChanged(position);
            }

            if (ItemClick != null)
            {
                ItemClick(this, position);

                //Recolor view of clicked item
                if (isPerformClicked == false)
                    NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Unlike OnClick, the close button only ever turns filter mode off, so repeated taps leave
        /// it off.
        /// </summary>
        private void OnFilterClick(int position)
        {
            if (position > -1 && position < items.Count)
            {
                items[position].FilterMode = false;
                NotifyItemChanged(position);
            }
        }

        private void OnSelectAllClick(int position)
        {
            if (position > -1 && position < items.Count)
            {
                // Select all works as a switch on "any": with three lines of which one is enabled,
                // a tap disables all three; with none enabled, a tap enables all three.
                if (items[position].Transports.Any(x => x.IsEnbledOnWidget))
                    items[position].Transports.ForEach(x => x.IsEnbledOnWidget = false);
                else
                    items[position].Transports.ForEach(x => x.IsEnbledOnWidget = true);

                // The whole list is rebound, which rebuilds every card's nested line adapter from
                // the updated Transport flags.
                NotifyDataSetChanged();
            }
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            int resId = Resource.Layout.StationItem;

            View itemView = LayoutInflater.From(parent.Context).
                        Inflate(resId, parent, false);
            return new StationViewHolder(itemView, OnClick, OnFilterClick, OnSelectAllClick);
        }

        public int SelectedPosition = -1;

        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder viewHolder, int position)
        {
            StationViewHolder holder = viewHolder as StationViewHolder;
            Station station = items[holder.AdapterPosition];

            // Filter mode shows both the close button and the Select all row; outside filter mode
            // the nested line list is read-only.
            holder.CloseFilterMode.Visibility = station.FilterMode ? ViewStates.Visible : ViewStates.Gone;

            holder.StationSelected.Checked = station.IsEnbledOnWidget;

            holder.StationSelected.Text = station.Place.Name;

            holder.SelectAllLayout.Visibility = station.FilterMode ? ViewStates.Visible : ViewStates.Gone;
            // Checked whenever at least one line is enabled, matching the test in
            // OnSelectAllClick, so a checked box means the next tap clears every line.
            holder.SelectAll.Checked = items[position].Transports.Any(x => x.IsEnbledOnWidget == true);



            //Lines list in cardView
            RecyclerView.LayoutManager layoutManager = new LinearLayoutManager(context, LinearLayoutManager.Vertical, false);
            // A new layout manager and a new nested adapter are made on every bind, so nested
            // state lives only in the Transport objects and not in any adapter.
            holder.LinesList.SetLayoutManager(layoutManager);

            // Lines become tappable only while this card is in filter mode.
            StationNestedAdapter adapter = new StationNestedAdapter(context, station.Transports, station.FilterMode);
            holder.LinesList.SetAdapter(adapter);

            // A line toggle refreshes the card that holds the line, so its Select all checkbox
            // reflects the change.
            adapter.ItemClick += (object sender, int e) =>
            {
                if (holder.AdapterPosition > -1 && holder.AdapterPosition < items.Count)
                    NotifyItemChanged(holder.AdapterPosition);
            };

        }

        public override int ItemCount => items.Count;


    }
    public class StationViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder
    {
        public MaterialButton CloseFilterMode { get; private set; }
        public MaterialCheckBox StationSelected { get; private set; }
        public TextView StationName { get; private set; }
        public CardView BaseLayout { get; private set; }
        public AndroidX.RecyclerView.Widget.RecyclerView LinesList { get; private set; }
        public LinearLayout SelectAllLayout { get; private set; }
        public MaterialCheckBox SelectAll { get; private set; }



        public StationViewHolder(View itemView, Action<int> listenerClick, Action<int> listenerFilterClick, Action<int> listenerSelectAllClick) : base(itemView)
        {
            CloseFilterMode = itemView.FindViewById<MaterialButton>(Resource.Id.closeFilterButton);
            StationSelected = itemView.FindViewById<MaterialCheckBox>(Resource.Id.stationSelected);
            StationName = itemView.FindViewById<TextView>(Resource.Id.stationName);

            // This lookup is replaced below by the card root, which must be a CardView for the
            // cast to succeed.
            BaseLayout = itemView.FindViewById<CardView>(Resource.Id.baseLayout);
            LinesList = itemView.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.linesListId);

            SelectAllLayout = itemView.FindViewById<LinearLayout>(Resource.Id.selectAllLayout);
            SelectAll = itemView.FindViewById<MaterialCheckBox>(Resource.Id.selectAll);

            //Dont send event from relativeLayout, send from item all time
            BaseLayout = (CardView)itemView;

            // Each handler reads AdapterPosition at tap time, which can be -1 for a row being
            // removed; the adapter callbacks check the range before touching items.
            CloseFilterMode.Click += (sender, e) => listenerFilterClick(AdapterPosition);

            StationSelected.Click += (sender, e) => listenerClick(AdapterPosition);

            SelectAll.Click += (sender, e) => listenerSelectAllClick(AdapterPosition);

        }
    }
}
