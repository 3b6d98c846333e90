using System;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.Preference;
using ConsentLibrary;

namespace myDepartures
{
    /// <summary>
    /// Asks for the ad-consent choice only while the user may be in the EEA, and saves the result
    /// for the ads code to read.
    /// </summary>
    public class GDPRHelper_ConsentSDK : ConsentFormListener
    {
        AppCompatActivity activity;
        ConsentForm form;
        string AdMob_TAG = "AdMob";

        public event EventHandler ConsentInfoUpdated;

        // Load or save the User Consent status
        public int UserConsentStatus
        {
            // Reads Unknown until a choice or a non-EEA result has been saved.
            get { return DataStoreHelper.LoadValueInt("UserConsentStatus", (int)ConsentStatus.Unknown); }
            set
            {
                DataStoreHelper.SaveValue("UserConsentStatus", value);
                // Raised with a null sender after every save, including a save of the same value.
                ConsentInfoUpdated?.Invoke(null, EventArgs.Empty);
            }
        }

        // Load or save the User Consent value (EAA location)
        public bool LocationInEeaOrUnknown
        {
            // Defaults to true, so the first launch always asks the consent service.
            get { return DataStoreHelper.LoadValueBool("UserLocationInEeaOrUnknown", true); }
            set { DataStoreHelper.SaveValue("UserLocationInEeaOrUnknown", value); }
        }

        public GDPRHelper_ConsentSDK(AppCompatActivity activity)
        {
            this.activity = activity;
        }

        /// <summary>
        /// async void, so callers cannot await it; the status arrives later through
        /// ConsentInfoUpdated.
        /// </summary>
        public async void Initialise()
        {
            ConsentInformation consentInformation = ConsentInformation.GetInstance(activity);

            // Set tag for underage of consent. true means user is under age. false means user isn't under age
            consentInformation.SetTagForUnderAgeOfConsent(false);

            // Local new String array containing the publisher ID
            string[] id = { activity.GetString(Resource.String.ad_publisher_id) };
            // Once a non-EEA result is saved, later launches skip the service and store
            // NonPersonal directly.
            if (LocationInEeaOrUnknown)
            {
                await consentInformation.RequestConsentInfoUpdate(id,
                    new Action<ConsentStatus>((consentStatus) =>
                    {
                        Android.Util.Log.Info(AdMob_TAG, "Status = " + consentStatus.ToString());

                        // User's consent status successfully updated
                        LocationInEeaOrUnknown = consentInformation.IsRequestLocationInEeaOrUnknown();
                        if (LocationInEeaOrUnknown)
                            LoadConsentForm();
                        else
                            UserConsentStatus = (int)ConsentStatus.NonPersonal;
                    }),
                    new Action<string>((string msg) =>
                    {
                        // On failure only the log is written; the saved status and location flag
                        // stay as they were.
                        Android.Util.Log.Error(AdMob_TAG, msg);
                    }));
            }
            else
            {
                UserConsentStatus = (int)ConsentStatus.NonPersonal;
            }
        }

        void LoadConsentForm()
        {
            // Fetch the privacy policy for the app
            var privacyUrl = activity.GetString(Resource.String.privacy_url);

            // Setup the consent sdk form with our privacy policy
            form = new ConsentForm.Builder(activity, privacyUrl)
                        .WithListener(this)
                        .WithPersonalizedAdsOption()
                        .WithNonPersonalizedAdsOption()
                        .WithAdFreeOption()
                        .Build();
            form.Load();
        }

        // called when form is loaded successfully
        public void OnConsentFormLoaded()
        {
            Android.Util.Log.Info(AdMob_TAG, "Loaded");
            // Shown only after Load completes, which is why the form is kept in a field.
            form.Show();
        }

        // called when form fails to load
        public void OnConsentFormError(string reason)
        {
            Android.Util.Log.Info(AdMob_TAG, "Error: " + reason);
        }

        // called when form is opened
        public void OnConsentFormOpened()
        {
            Android.Util.Log.Info(AdMob_TAG, "Opened");
        }

        // called when form is closed
        public void OnConsentFormClosed(ConsentStatus consentStatus, bool userPrefersAdFree)
        {
            // When the user picks ad-free, the status is saved twice, so ConsentInfoUpdated fires
            // twice.
            UserConsentStatus = (int)consentStatus;
            if (userPrefersAdFree)
                UserConsentStatus = (int)ConsentStatus.RemoveAds;
            Android.Util.Log.Info(AdMob_TAG, "Closed. Status: " + consentStatus.ToString() + ", user prefers ad free " + userPrefersAdFree.ToString());
        }
    }
}
