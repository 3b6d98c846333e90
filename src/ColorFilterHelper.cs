/*
 * Applies a colour tint to a drawable with SrcAtop blending, using whichever API the running
 * Android version supports.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;

namespace myDepartures
{
    public class ColorFilterHelper
    {
        public static void SetColorFilter(Drawable drawable, Color color)
        {
            // BlendModeColorFilter exists from Android 10 (Q); older versions use the PorterDuff
            // overload.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
            {
                drawable.SetColorFilter(new BlendModeColorFilter(color, BlendMode.SrcAtop));
            }
            else
            {
                drawable.SetColorFilter(color, PorterDuff.Mode.SrcAtop);
            }
        }
    }
}
