/*
 * Provides the fifth onboarding page as a static fragment; OnCreateView only inflates
 * WelcomeSlide5, and NewInstance returns a fresh fragment with the text under "msg".
 */
using Android.App;
using Android.OS;
using Android.Util;
using Android.Widget;
using Android.Content;
using Android.Views;
using AndroidX.AppCompat.App;
using Android.Graphics;
using AndroidX.Fragment.App;

namespace myDepartures.Fragments
{
    public class WelcomeSlide5 : AndroidX.Fragment.App.Fragment
    {

        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            // The base call is all OnCreate does; no state is read back from the bundle.
            base.OnCreate(savedInstanceState);
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            return inflater.Inflate(Resource.Layout.WelcomeSlide5, null);
        }

        public static WelcomeSlide5 NewInstance(string text)
        {
            WelcomeSlide5 fragment = new WelcomeSlide5();
            Bundle bundle = new Bundle();
            bundle.PutString("msg", text);
            fragment.Arguments = bundle;
            return fragment;
        }
    }
}
