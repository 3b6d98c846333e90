/*
 * A banner ad listener that reports load failures to App Center together with their error code.
 * Its other callbacks only call the base implementation.
 */
using Microsoft.AppCenter.Crashes;
using System;

namespace myDepartures
{
    class MyAdListener : Android.Gms.Ads.AdListener
    {
        private Android.Gms.Ads.AdView adViewRef;

        public MyAdListener(Android.Gms.Ads.AdView refToView)
        {
            adViewRef = refToView;
        }

        public override void OnAdFailedToLoad(int errorCode)
        {
            base.OnAdFailedToLoad(errorCode);
            // The failure is logged as a newly built exception with the code in its message. For
            // example, code 3 is reported as "OnAdFailedToLoad code:3".
            Crashes.TrackError(new System.Exception("OnAdFailedToLoad code:" + errorCode.ToString()));
        }

        public override void OnAdClosed()
        {
            base.OnAdClosed();
        }

        public override void OnAdLeftApplication()
        {
            base.OnAdLeftApplication();
        }

        public override void OnAdLoaded()
        {
            base.OnAdLoaded();
        }

        public override void OnAdOpened()
        {
            base.OnAdOpened();
        }
    }
}
