// Stand-in for Org.Json (Mono.Android), written for the myDepartures app on the stand-in phone; not the real library.
// The app only imports the namespace.
namespace Org.Json
{
    public partial class JSONObject : Java.Lang.Object
    {
    }
}
