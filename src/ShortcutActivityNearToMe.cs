/*
 * Shortcut screen that shows the near-to-me loading fragment, and an adaptive banner ad for users
 * without the no-ads purchase. OnCreate sets up Xamarin.Essentials, the mobile ads SDK, the ad
 * container and the consent helper, then places the fragment. Each OnResume subscribes to the
 * shared view model's error event, which OnPause removes, and rechecks the purchase through in-app
 * billing. The result is stored on the view model and decides whether the banner is resumed,
 * loaded or removed. Banner requests ask for non-personalized ads unless consent has been
 * obtained.
 */
using Android.App;
using Android.Gms.Ads;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using Com.Adcolony.Sdk;
using Com.Google.Ads.Mediation.Adcolony;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using myDepartures.Fragments;
using myDepartures.ViewModel;
using Plugin.InAppBilling.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace myDepartures
{
    [Activity(Theme = "@style/AppTheme", Label = "NearToMeActivity", Name = "com.tom.mydepartures.ShortcutActivityNearToMe")]
    public class ShortcutActivityNearToMe : AppCompatActivity
    {
        private FrameLayout ad_view_container;
        private AdView adView;
        private GDPRHelper_ConsentSDK gdprHelper_ConsentSDK;

        /// <summary>
        /// The view model comes from App.Locator rather than being created here, so the stored
        /// purchase state lives outside this activity.
        /// </summary>
        public NearToMeViewModel NearToMeVM => App.Locator.NearToMeVM;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Platform.Init(this, savedInstanceState);

            SetContentView(Resource.Layout.activity_ShortcutActivity);

            AndroidX.Fragment.App.FragmentTransaction transaction = this.SupportFragmentManager.BeginTransaction();

            NearToMeLoading loadingFragment = new NearToMeLoading();

            // The ads SDK is initialized here, before OnResume can call LoadBanner.
            MobileAds.Initialize(this);

            ad_view_container = FindViewById<FrameLayout>(Resource.Id.ad_view_container);
            gdprHelper_ConsentSDK = new GDPRHelper_ConsentSDK(this);

            transaction.Replace(Resource.Id.fragment_nearToMe, loadingFragment);
            transaction.Commit();
        }

        protected override async void OnResume()
        {
            base.OnResume();

            // This subscription is paired with the unsubscribe in OnPause, so the handler is
            // attached once for each resume.
            NearToMeVM.UserErrorMessage += NearToMeVM_UserErrorMessage;

            // Because && binds tighter than ||, this reads as "not Purchased, or Purchased with a
            // banner still present". A stored Purchased with a leftover adView still goes through
            // the check, so that banner is removed.
            if (NearToMeVM.Premium_noAds != PurchaseState.Purchased || NearToMeVM.Premium_noAds == PurchaseState.Purchased && adView != null)
            {
                NearToMeVM.Premium_noAds = await CheckPurchaseState();
                // Only FreeTrial shows ads. Purchased and Unknown, which is what a billing failure
                // returns, both fall to the else branch and remove any banner.
                if (NearToMeVM.Premium_noAds == PurchaseState.FreeTrial)
                {
                    if (adView != null)
                    {
                        adView.Resume();
                    }
                    else if (gdprHelper_ConsentSDK.UserConsentStatus != Model.ConsentStatus.Unknown &&
                             gdprHelper_ConsentSDK.UserConsentStatus != Model.ConsentStatus.RequestLocationInEeaOrUnknown)
                    {
                        // A new banner is requested only when the consent status is neither
                        // Unknown nor RequestLocationInEeaOrUnknown; otherwise no banner is shown
                        // on this resume.
                        LoadBanner();
                    }
                }
                else
                {
                    adView?.Destroy();
                    adView = null;
                    ad_view_container.RemoveAllViews();
                }
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            NearToMeVM.UserErrorMessage -= NearToMeVM_UserErrorMessage;
        }

        private void NearToMeVM_UserErrorMessage(Exception ex)
        {
            // The snackbar is anchored to the ad container, which is present whether or not an ad
            // is shown.
            Google.Android.Material.Snackbar.Snackbar.Make(ad_view_container, ex.Message, Google.Android.Material.Snackbar.Snackbar.LengthLong).Show();
        }

        public override bool OnSupportNavigateUp()
        {
            OnBackPressed();
            return base.OnSupportNavigateUp();
        }

        /// <summary>
        /// The method connects, reads in-app purchases, and then disconnects in the finally block.
        /// The disconnect runs on every return, including the Unknown results for a failed
        /// connection or an exception.
        /// </summary>
        private async Task<PurchaseState> CheckPurchaseState()
        {
            var billing = Plugin.InAppBilling.CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync(ItemType.InAppPurchase);
                if (!connected)
                {
                    return PurchaseState.Unknown;
                }
                var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);
                if (purchases != null)
                {
                    // The result is Purchased only when a purchase with the product id
                    // premium_noads is present. A null list or no matching purchase gives
                    // FreeTrial.
                    bool hasPremium = purchases.Any(x => x.ProductId == "premium_noads");
                    if (hasPremium)
                    {
                        return PurchaseState.Purchased;
                    }
                }
                return PurchaseState.FreeTrial;
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                Crashes.TrackError(purchaseEx);
                return PurchaseState.Unknown;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return PurchaseState.Unknown;
            }
            finally
            {
                await billing.DisconnectAsync();
            }
        }

        private void LoadBanner(bool ForceRequest = false)
        {
            // Without ForceRequest, an existing banner is kept and no new request is made.
            if (adView == null || ForceRequest)
            {
                try
                {
                    if (ForceRequest && adView != null)
                    {
                        adView.Destroy();
                        adView = null;
                    }

                    adView = new AdView(this);
                    adView.AdUnitId = Resources.GetString(Resource.String.banner_ad_unit_idNear);

                    AdRequest adRequest;

                    // Without obtained consent, the AdColony mediation options are marked
                    // GDPR-required with consent string "1". The AdMob extras carry npa=1, which
                    // requests non-personalized ads.
                    if (gdprHelper_ConsentSDK.UserConsentStatus != Model.ConsentStatus.Obtained)
                    {
                        AdColonyAppOptions appOptions = AdColonyMediationAdapter.AppOptions;
                        appOptions.SetGDPRRequired(true);
                        appOptions.SetGDPRConsentString("1");
                        Bundle bundle = new Bundle();
                        bundle.PutString("npa", "1");
                        {
                            adRequest = new AdRequest.Builder()
                                .AddNetworkExtrasBundle(Java.Lang.Class.FromType(typeof(Google.Ads.Mediation.Admob.AdMobAdapter)), bundle)
                                .Build();
                        }
                    }
                    else
                    {
                        adRequest = new AdRequest.Builder().Build();
                    }

                    // The container is cleared first so that it holds only the new banner.
                    ad_view_container.RemoveAllViews();
                    ad_view_container.AddView(adView);

                    AdSize adSize = GetAdSize();
                    adView.AdSize = adSize;
                    adView.LoadAd(adRequest);

                    adView.AdListener = new MyAdListener(adView);
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                    // The analytics event records whether the banner object existed when the
                    // failure happened.
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("AdView", adView == null ? "AdView == NULL!" : "AdView ok");
                    Analytics.TrackEvent("AdsLoadBanner", parameters);
                }
            }
        }

        private AdSize GetAdSize()
        {
            AdSize adSize = null;
            try
            {

                // Determine the screen width (less decorations) to use for the ad width.
                Display display = WindowManager.DefaultDisplay;
                DisplayMetrics outMetrics = new DisplayMetrics();
                display.GetMetrics(outMetrics);

                float widthPixels = outMetrics.WidthPixels;
                float density = outMetrics.Density;

                // The width is converted to density-independent pixels. For example, a
                // 1080-pixel-wide screen at density 2.625 gives 411.
                int adWidth = (int)((widthPixels / density));

                // Now that we know the width of the device, we can get the anchored, adaptive banner ad size.
                adSize = AdSize.GetCurrentOrientationAnchoredAdaptiveBannerAdSize(this, adWidth);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            return adSize;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menuNearTo, menu);
            return base.OnCreateOptionsMenu(menu);
        }
    }
}
