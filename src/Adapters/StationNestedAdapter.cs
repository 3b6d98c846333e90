/*
 * Lists a station's lines with a badge, headsign, mode icon and enable checkbox, and lets the user
 * switch each line on or off for the widget. The list is the station's own Transports, so a toggle
 * here changes the Transport that the parent card reads. The ItemClick event then lets the parent
 * rebind that card. The clickable flag is fixed at construction; it decides whether lines can be
 * toggled and how rows look.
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
    public class StationNestedAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
    {
        Android.Content.Context context;
        List<Transport> items;
        public MainViewModel Vm => App.Locator.MainVM;
        private bool clickable;
        public event EventHandler<int> ItemClick;
        private bool isPerformClicked = true;

        public StationNestedAdapter(Android.Content.Context context, List<Transport> items, bool clickable)
        {
            this.context = context;
            this.items = items;
            this.clickable = clickable;
        }

        private void OnClick(int position)
        {
            // Guards the toggle even though non-clickable holders receive no callback.
            if (clickable == false)
                return;

            //Check Item
            if (position > -1 && position < items.Count)
            {
                // Flips the flag on the shared Transport object; the row is rebound so its
                // checkbox, overlay and opacity follow the new value.
                items[position].IsEnbledOnWidget = !items[position].IsEnbledOnWidget;
                NotifyItemChanged(position);
            }

            if (ItemClick != null)
            {
                // Raised for every tap while clickable, including out-of-range positions, so
                // subscribers must check the value.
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
            int resId = Resource.Layout.StationNestedItem;

            View itemView = LayoutInflater.From(parent.Context).
                        Inflate(resId, parent, false);
            // Rows built while the adapter is not clickable get a null callback, so they have no
            // tap handling at all.
            return new ItemNestedViewHolder(itemView, clickable == true ? OnClick : (Action<int>)null);
        }

        public int SelectedPosition = -1;

        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder viewHolder, int position)
        {
            ItemNestedViewHolder holder = viewHolder as ItemNestedViewHolder;
            Transport item = items[holder.AdapterPosition];

            holder.LineIdentifier.SetText(item.Name);
            try
            {
                // Only #RRGGBB-shaped strings are parsed; a string that fails the check leaves the
                // badge with its earlier background.
                if (!String.IsNullOrEmpty(item.Color) && item.Color.Length == 7 && item.Color.First() == '#')
                {
                    Color newColor = Color.ParseColor(item.Color);
                    holder.LineIdentifier.SetBackground(newColor);
                }
            }
            catch (Exception error)
            {
                Crashes.TrackError(error);
            }
            holder.LongName.Text = item.Headsign;

            switch (item.SimpleMode)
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

            // In read-only mode the checkbox is hidden and every line looks enabled, with the
            // overlay invisible and full opacity. In clickable mode a disabled line shows the
            // overlay at 0.7 alpha, while an enabled line is fully opaque and its overlay is
            // invisible but still takes layout space.
            holder.LineSelected.Checked = item.IsEnbledOnWidget;
            holder.LineSelected.Visibility = clickable ? ViewStates.Visible : ViewStates.Gone;
            holder.DisableLayer.Visibility = item.IsEnbledOnWidget || clickable == false ? ViewStates.Invisible : ViewStates.Visible;
            holder.BaseLayout.Alpha = item.IsEnbledOnWidget || clickable == false ? 1 : 0.7f;
        }

        public override int ItemCount => items.Count;


    }
}
