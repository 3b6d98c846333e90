/*
 * Contract for a component that can show a consent form on request.
 */
namespace myDepartures
{
    public interface IShowConsentForm
    {
        void ShowConsentForm();
    }
}
