/*
 * Shows the first onboarding page and, when its coverage link is tapped, opens a fixed web page
 * through an ActionView intent. The click handler is attached in OnResume and detached in OnPause,
 * so it exists only while the fragment is resumed and is never added twice.
 */
using System;
using Android.App;
using Android.OS;
using Android.Util;
using Android.Widget;
using Android.Content;
using Android.Views;
using Android.Net;

namespace myDepartures.Fragments
{
    public class WelcomeSlide1 : AndroidX.Fragment.App.Fragment
    {
        TextView coverageLink;
        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            View view = inflater.Inflate(Resource.Layout.WelcomeSlide1, null);
            // Kept in a field because OnResume and OnPause need it; OnCreateView runs before both.
            coverageLink = view.FindViewById<TextView>(Resource.Id.coverageLink);
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            coverageLink.Click += CoverageLink_Click;
        }

        public override void OnPause()
        {
            base.OnPause();
            coverageLink.Click -= CoverageLink_Click;
        }
        private void CoverageLink_Click(object sender, EventArgs e)
        {
            var uri = Android.Net.Uri.Parse("https://coverage-info.example/coverage-information-mydepartures/");
            var intent = new Intent(Intent.ActionView, uri);
            StartActivity(intent);
        }

        public static WelcomeSlide1 NewInstance(string text)
        {
            WelcomeSlide1 fragment = new WelcomeSlide1();
            Bundle bundle = new Bundle();
            // The text travels in the arguments bundle, which the fragment keeps across
            // recreation.
            bundle.PutString("msg", text);
            fragment.Arguments = bundle;
            return fragment;
        }
    }
}
