/*
 * Generic callback that receives a changed preference key and its typed value.
 */
namespace myDepartures.FragmentsPreference
{
    public delegate void PreferenceChangedHandler<T>(string Key, T Value);
}
