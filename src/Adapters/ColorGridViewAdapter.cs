/*
 * Supplies views for a grid of color swatches. Each item is an Android color resource id, which is
 * resolved through ContextCompat and painted onto the colorImage drawable when the caller has set
 * ItemResource to ColorGridItem. A view the grid hands back is reused instead of inflated again.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using AndroidX.Core.Content;
using Microsoft.AppCenter.Crashes;

namespace myDepartures.Adapters
{
    public class ColorGridViewAdapter : BaseAdapter
    {
        /// <summary>
        /// Must be set before the grid requests views, since GetView inflates it; any other layout
        /// is returned without a tint.
        /// </summary>
        public int ItemResource;
        private LayoutInflater layoutInflater;
        private List<int> items;

        private Context context;

        public int SelectedPosition = -1;

        public ColorGridViewAdapter(Context context, List<int> customizedListView)
        {
            this.context = context;
            this.layoutInflater = LayoutInflater.FromContext(context);

            items = customizedListView == null ? new List<int>() : customizedListView;
        }

        public override int Count => items.Count();

        public override Java.Lang.Object GetItem(int position)
        {
            return items[position];
        }

        public int GetItemAtPosition(int position)
        {
            return items[position];
        }

        public override long GetItemId(int position)
        {
            // Ids equal positions, so they are not stable when the list changes.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var v = convertView;
            if (v == null)
            {
                v = layoutInflater.Inflate(ItemResource, null);
            }

            if (ItemResource == Resource.Layout.ColorGridItem)
            {
                var colorId = 0;
                try
                {
                    colorId = items[position];
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }

                // A zero id, including one left by a failed lookup, skips tinting, so a reused
                // view keeps its earlier filter.
                if (colorId != 0)
                {
                    var color = ContextCompat.GetColor(context, colorId);

                    // Rebuilding from RGB drops alpha: a resolved 0x80FF0000 becomes the opaque
                    // 0xFFFF0000.
                    ColorFilterHelper.SetColorFilter(v.FindViewById<ImageView>(Resource.Id.colorImage).Drawable, Color.Rgb(Color.GetRedComponent(color), Color.GetGreenComponent(color), Color.GetBlueComponent(color)));
                }
            }

            return v;
        }
    }
}
