// Stand-in for Google Mobile Ads and its mediation adapters (Android.Gms.Ads, Com.Adcolony.Sdk, Com.Google.Ads.Mediation.Adcolony, Google.Ads.Mediation.Admob; Xamarin.GooglePlayServices.Ads and adapter bindings), written for the myDepartures app on the stand-in phone; not the real library.
// No ads are fetched: a banner loads as a plain placeholder and tells its listener.
using System;
using System.Threading;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;

namespace Android.Gms.Ads
{
    public static partial class MobileAds
    {
        public static bool Initialized { get; private set; }

        /// <summary>
        /// Only sets the flag, and the context is ignored; the real MobileAds.Initialize starts the
        /// ad SDK.
        /// </summary>
        public static void Initialize(Context context)
        {
            Initialized = true;
        }
    }

    public partial class AdListener : Java.Lang.Object
    {
        public virtual void OnAdClosed()
        {
        }

        public virtual void OnAdFailedToLoad(int errorCode)
        {
        }

        public virtual void OnAdLeftApplication()
        {
        }

        public virtual void OnAdLoaded()
        {
        }

        public virtual void OnAdOpened()
        {
        }
    }

    public partial class AdRequest : Java.Lang.Object
    {
        AdRequest(Bundle networkExtras, Java.Lang.Class adapterClass)
        {
            NetworkExtras = networkExtras;
            AdapterClass = adapterClass;
        }

        public Bundle NetworkExtras { get; }

        public Java.Lang.Class AdapterClass { get; }

        public partial class Builder : Java.Lang.Object
        {
            Bundle extras;
            Java.Lang.Class adapterClass;

            public Builder AddNetworkExtrasBundle(Java.Lang.Class adapterClass, Bundle networkExtras)
            {
                // Each call replaces the adapter and bundle from the call before, so only the last
                // pair reaches Build; the real builder keeps one extras bundle per adapter class.
                this.adapterClass = adapterClass;
                extras = networkExtras;
                return this;
            }

            public AdRequest Build() => new AdRequest(extras, adapterClass);
        }
    }

    public partial class AdSize : Java.Lang.Object
    {
        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }

        /// <summary>
        /// The context is ignored and the height depends only on the width: 320 gives 50, 600 gives
        /// 60 and 800 gives 90. The real method measures the device's screen in the current
        /// orientation.
        /// </summary>
        public static AdSize GetCurrentOrientationAnchoredAdaptiveBannerAdSize(Context context, int width) =>
            new AdSize(width, width < 468 ? 50 : width < 728 ? 60 : 90);
    }

    public partial class AdView : ViewGroup
    {
        readonly SynchronizationContext context = SynchronizationContext.Current;

        public AdView(Context context)
            : base(context)
        {
        }

        public AdListener AdListener { get; set; }

        public AdSize AdSize { get; set; }

        public string AdUnitId { get; set; }

        public AdRequest Request { get; private set; }

        public bool IsLoaded { get; private set; }

        public bool IsDestroyed { get; private set; }

        // Loads later, as the real banner does, so a listener set just after LoadAd hears of it.
        public void LoadAd(AdRequest adRequest)
        {
            if (AdSize == null || string.IsNullOrEmpty(AdUnitId))
            {
                throw new InvalidOperationException("The ad size and ad unit ID must be set before loadAd is called.");
            }
            Request = adRequest;
            // Always ends in OnAdLoaded unless Destroy ran first. No ad is requested, so
            // OnAdFailedToLoad is never called here, unlike the real banner, which can fail to
            // load.
            SendOrPostCallback done = _ =>
            {
                if (!IsDestroyed)
                {
                    IsLoaded = true;
                    AdListener?.OnAdLoaded();
                }
            };
            // The context is captured when the view is built. Without one, OnAdLoaded runs on a
            // thread-pool thread, while the real SDK calls its listeners on the main thread.
            if (context == null)
            {
                ThreadPool.QueueUserWorkItem(_ => done(null));
            }
            else
            {
                context.Post(done, null);
            }
        }

        /// <summary>
        /// Empty here; the real AdView resumes an ad that was paused.
        /// </summary>
        public void Resume()
        {
        }

        public void Destroy()
        {
            // Only marks the view; nothing is released here.
            IsDestroyed = true;
            IsLoaded = false;
        }
    }
}

// Imported by the app only; nothing in them is used.
namespace Android.Gms.Ads.Initialization
{
    internal static partial class NamespaceMarker
    {
    }
}

namespace Android.Gms.Ads.OutOfContext
{
    internal static partial class NamespaceMarker
    {
    }
}

namespace Android.Gms.Ads.AdMob
{
    internal static partial class NamespaceMarker
    {
    }
}

namespace Com.Adcolony.Sdk
{
    public partial class AdColonyAppOptions : Java.Lang.Object
    {
        public bool GDPRRequired { get; private set; }

        public string GDPRConsentString { get; private set; }

        public AdColonyAppOptions SetGDPRRequired(bool gdprRequired)
        {
            GDPRRequired = gdprRequired;
            return this;
        }

        public AdColonyAppOptions SetGDPRConsentString(string consentString)
        {
            GDPRConsentString = consentString;
            return this;
        }
    }
}

namespace Com.Google.Ads.Mediation.Adcolony
{
    public partial class AdColonyMediationAdapter : Java.Lang.Object
    {
        public static Com.Adcolony.Sdk.AdColonyAppOptions AppOptions { get; } = new Com.Adcolony.Sdk.AdColonyAppOptions();
    }
}

namespace Google.Ads.Mediation.Admob
{
    public partial class AdMobAdapter : Java.Lang.Object
    {
    }
}
