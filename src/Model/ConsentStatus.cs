namespace myDepartures.Model
{
    /// <summary>
    /// The stored ad-consent status under the names the ads code tests, with the values the consent
    /// form saves (GDPRHelper_ConsentSDK.UserConsentStatus): a choice still to be made, personalised
    /// ads allowed, or the ad-free choice that leads to the purchase offer.
    /// </summary>
    public static class ConsentStatus
    {
        public const int Unknown = (int)ConsentLibrary.ConsentStatus.Unknown;
        public const int Obtained = (int)ConsentLibrary.ConsentStatus.Personalized;
        public const int RequestLocationInEeaOrUnknown = (int)ConsentLibrary.ConsentStatus.RemoveAds;
    }
}
