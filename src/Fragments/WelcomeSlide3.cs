/*
 * Inflates the third onboarding page from WelcomeSlide3 with no behaviour of its own; NewInstance
 * creates it with the text stored in its arguments.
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
    public class WelcomeSlide3 : AndroidX.Fragment.App.Fragment
    {

        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            // Returns the page view for the fragment manager to attach; the container argument is
            // not used.
            return inflater.Inflate(Resource.Layout.WelcomeSlide3, null);
        }

        public static WelcomeSlide3 NewInstance(string text)
        {
            WelcomeSlide3 fragment = new WelcomeSlide3();
            Bundle bundle = new Bundle();
            bundle.PutString("msg", text);
            fragment.Arguments = bundle;
            return fragment;
        }
    }
}
