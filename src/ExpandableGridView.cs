/*
 * Grid view that, with IsExpanded set, measures itself tall enough to show all its rows instead of
 * scrolling, so it can sit inside a scrolling parent; unexpanded, it measures as a normal grid.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace myDepartures
{
    public class ExpandableGridView : GridView
    {
        private bool expanded = false;

        public ExpandableGridView(Context context) : base(context)
        {
        }

        public ExpandableGridView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ExpandableGridView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        public bool IsExpanded
        {
            get
            {
                return expanded;
            }
            set
            {
                expanded = value;
            }
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            if (IsExpanded)
            {
                // The largest size with AtMost lets the grid report the full height of all its
                // rows.
                int expandSpec = MeasureSpec.MakeMeasureSpec(MeasuredSizeMask,
                        MeasureSpecMode.AtMost);
                base.OnMeasure(widthMeasureSpec, expandSpec);

                var param = LayoutParameters;
                // Keeps the measured height in the layout parameters so later layout passes use
                // it; the view must already have layout parameters from its parent.
                param.Height = MeasuredHeight;
            }
            else
                base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }
    }
}
