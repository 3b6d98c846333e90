/*
 * Converts dp to pixels by multiplying by the display density and rounding, so 10 dp at density
 * 2.625 gives 26.
 */
using Android.Content;
using System;

namespace myDepartures
{
    public static class DpToPix
    {
        public static int DpToPx(int dp, Context context)
        {
            float density = context.Resources.DisplayMetrics.Density;
            return Convert.ToInt16(dp * density);

        }
    } 
 
}
