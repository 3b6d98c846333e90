/*
 * A compound view that inflates a card layout holding one text label, and lets callers read and
 * set the label text and the card colour. Every constructor runs Initialize, so the card and text
 * fields are set before any other member uses them. SetBackground also switches the text to black
 * or white to keep it readable on the chosen card colour.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using Microsoft.AppCenter.Crashes;
using System;

namespace myDepartures
{
    public class LineIdentifier : LinearLayout
    {
        private CardView BaseLayout;
        private TextView Identifier_txt;

        public LineIdentifier(Context context)
                : base(context)
        {
            Initialize();
        }

        public LineIdentifier(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        public LineIdentifier(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // The inflated layout is attached to this view, so the FindViewById calls below search
            // inside it.
            Inflate(Context, Resource.Layout.BusStopIdentifier, this);
            BaseLayout = FindViewById<CardView>(Resource.Id.linebox);
            Identifier_txt = FindViewById<TextView>(Resource.Id.Identifier);
        }

        public void SetText(string lineName)
        {
            Identifier_txt.Text = lineName;
            Invalidate();
        }

        public string GetText()
        {
            return Identifier_txt.Text;
        }

        public int GetCardBackgroundColor()
        {
            // Returns the default colour of the card's colour state list, which is the one used
            // when no state-specific colour applies.
            return BaseLayout.CardBackgroundColor.DefaultColor;
        }

        public void SetBackground(Color color)
        {
            try
            {
                BaseLayout.SetCardBackgroundColor(color);

                //контрастний текст на фоні color:
                Color ContrastColor = (color.R + color.B + color.G) / 3 > 128 ? Android.Graphics.Color.Black : Android.Graphics.Color.White;
                // The plain average of R, G and B decides the text colour. For (200, 200, 100) the
                // integer average is 166, which is above 128, so the text is black. An average of
                // exactly 128 gives white.
                Identifier_txt.SetTextColor(ContrastColor);
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so callers never see a failure from this
                // method.
                Crashes.TrackError(ex);
            }
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Measuring is left entirely to LinearLayout.
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }
    }
}
