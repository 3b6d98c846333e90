/*
 * Backs a grid of text cells: each string in the list fills the myText view of a GridListItem row,
 * and a row handed back for reuse is refilled instead of inflated again. A null list is treated as
 * empty.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace myDepartures.Adapters
{
    public class GridViewAdapter : BaseAdapter
    {
        private LayoutInflater layoutInflater;
        private List<string> items;

        private Context context;

        public List<int> SelectedPositions = new List<int>();

        public GridViewAdapter(Context context, List<string> customizedListView)
        {
            this.context = context;
            this.layoutInflater = LayoutInflater.FromContext(context);

            items = customizedListView == null ? new List<string>() : customizedListView;
        }

        public override int Count => items.Count();

        public override Java.Lang.Object GetItem(int position)
        {
            // The string becomes a Java object through Java.Lang.Object's implicit conversion.
            return items[position];
        }

        public string GetItemAtPosition(int position)
        {
            return items[position];

        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var v = convertView;
            if (v == null)
            {
                v = layoutInflater.Inflate(Resource.Layout.GridListItem, null);
            }
            // The text is set on every call, so a reused cell never shows the previous item's
            // string.
            v.FindViewById<TextView>(Resource.Id.myText).Text = items[position];
            return v;
        }
    }
}
