// Stand-in for ConsentLibrary (a binding of Google's Consent SDK for EU user consent), written for the myDepartures app on the stand-in phone; not the real library.
// Whether the user is in the EEA and the stored status are the phone's to set; the form is a dialog the phone shows.
using System;
using System.Threading.Tasks;
using Android.Content;

namespace ConsentLibrary
{
    public enum ConsentStatus
    {
        Unknown = 0,
        NonPersonal = 1,
        Personalized = 2,
        RemoveAds = 3
    }

    public partial interface ConsentFormListener
    {
        void OnConsentFormLoaded();

        void OnConsentFormError(string reason);

        void OnConsentFormOpened();

        void OnConsentFormClosed(ConsentStatus consentStatus, bool userPrefersAdFree);
    }

    public partial class ConsentInformation
    {
        static readonly ConsentInformation instance = new ConsentInformation();

        // Whether the consent service places the user in the EEA (or cannot tell).
        public static bool InEeaOrUnknown { get; set; }

        // When set, the consent service cannot be reached and this is the error given.
        public static string UpdateError { get; set; }

        // The status the consent service keeps for this user; the form's choice sets it.
        public static ConsentStatus Status { get; set; } = ConsentStatus.Unknown;

        public bool TaggedUnderAgeOfConsent { get; private set; }

        public static ConsentInformation GetInstance(Context context) => instance;

        public void SetTagForUnderAgeOfConsent(bool underAge)
        {
            TaggedUnderAgeOfConsent = underAge;
        }

        public bool IsRequestLocationInEeaOrUnknown() => InEeaOrUnknown;

        public Task RequestConsentInfoUpdate(string[] publisherIds, Action<ConsentStatus> onUpdated, Action<string> onFailed)
        {
            var error = UpdateError;
            if (error != null)
            {
                onFailed?.Invoke(error);
            }
            else
            {
                onUpdated?.Invoke(Status);
            }
            return Task.CompletedTask;
        }
    }

    // Load tells the listener at once; Show opens the form, which stays open until the phone calls Close with the user's choice.
    public partial class ConsentForm
    {
        ConsentForm(Builder builder)
        {
            Context = builder.Context;
            PrivacyUrl = builder.PrivacyUrl;
            Listener = builder.Listener;
            PersonalizedAdsOption = builder.PersonalizedAdsOption;
            NonPersonalizedAdsOption = builder.NonPersonalizedAdsOption;
            AdFreeOption = builder.AdFreeOption;
        }

        // The form on screen, if any.
        public static ConsentForm Current { get; private set; }

        public Context Context { get; }

        public string PrivacyUrl { get; }

        public ConsentFormListener Listener { get; }

        public bool PersonalizedAdsOption { get; }

        public bool NonPersonalizedAdsOption { get; }

        public bool AdFreeOption { get; }

        public bool IsLoaded { get; private set; }

        public void Load()
        {
            IsLoaded = true;
            Listener?.OnConsentFormLoaded();
        }

        public void Show()
        {
            if (!IsLoaded)
            {
                Listener?.OnConsentFormError("Consent form is not ready to be displayed.");
                return;
            }
            Current = this;
            Listener?.OnConsentFormOpened();
        }

        // The user's choice: the status is kept and the listener told.
        public void Close(ConsentStatus status, bool userPrefersAdFree)
        {
            if (Current == this)
            {
                Current = null;
            }
            ConsentInformation.Status = status;
            Listener?.OnConsentFormClosed(status, userPrefersAdFree);
        }

        public partial class Builder
        {
            public Builder(Context context, string privacyUrl)
            {
                Context = context;
                PrivacyUrl = privacyUrl;
            }

            internal Context Context { get; }

            internal string PrivacyUrl { get; }

            internal ConsentFormListener Listener { get; private set; }

            internal bool PersonalizedAdsOption { get; private set; }

            internal bool NonPersonalizedAdsOption { get; private set; }

            internal bool AdFreeOption { get; private set; }

            public Builder WithListener(ConsentFormListener listener)
            {
                Listener = listener;
                return this;
            }

            public Builder WithPersonalizedAdsOption()
            {
                PersonalizedAdsOption = true;
                return this;
            }

            public Builder WithNonPersonalizedAdsOption()
            {
                NonPersonalizedAdsOption = true;
                return this;
            }

            public Builder WithAdFreeOption()
            {
                AdFreeOption = true;
                return this;
            }

            public ConsentForm Build() => new ConsentForm(this);
        }
    }
}
