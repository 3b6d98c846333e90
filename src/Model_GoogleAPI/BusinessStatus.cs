/*
 * States a business place can report, from operational to permanently closed.
 */
namespace myDepartures.Model_GoogleAPI
{
    public enum BusinessStatus
    {
        Operational,
        Closed_Temporarily,
        Closed_Permanently
    }
}
