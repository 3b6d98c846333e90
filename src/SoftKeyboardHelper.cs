/*
 * Hides the on-screen keyboard, either for an activity's focused view or for a given view, through
 * the input method service. Failures are logged to App Center rather than thrown.
 */
using Android.App;
using Android.Views.InputMethods;
using Android.Widget;
using Microsoft.AppCenter.Crashes;
using System;

namespace myDepartures
{
    public static class SoftKeyboardHelper
    {
        public static void HideSoftKeyboard(Activity activity)
        {
            try
            {
                // With no focused view there is no window token to pass, so the keyboard is left
                // as it is.
                if (activity.CurrentFocus != null)
                {
                    var inputMethodManager = (InputMethodManager)activity.GetSystemService(Android.Content.Context.InputMethodService);
                    inputMethodManager.HideSoftInputFromWindow(activity.CurrentFocus.WindowToken, 0);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public static void HideSoftKeyboard(global::Android.Views.View view)
        {
            try
            {
                // The service is taken from the application context, so only the view's window
                // token is needed from the caller.
                var inputMethodManager = (InputMethodManager)Application.Context.GetSystemService(Android.Content.Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(view.WindowToken, 0);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
