// Stand-in for Microsoft.AppCenter, Microsoft.AppCenter.Analytics and Microsoft.AppCenter.Crashes (App Center SDK), written for the myDepartures app on the stand-in phone; not the real library.
// Nothing is sent: each tracked error or event is written as one line on standard error.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Microsoft.AppCenter
{
    public static partial class AppCenter
    {
        public static bool Started { get; private set; }

        public static void Start(string appSecret, params Type[] services)
        {
            Started = true;
        }

        internal static void Report(string kind, string text, IDictionary<string, string> properties)
        {
            var shown = properties == null || properties.Count == 0 ? "" : " {" + string.Join(", ", properties.Select(x => x.Key + "=" + x.Value)) + "}";
            Console.Error.WriteLine("AppCenter " + kind + ": " + text + shown);
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public partial class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            AppCenter.Report("event", name, properties);
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public partial class Crashes
    {
        // The report of a crash in the phone's last run of the app, if there was one.
        internal static ErrorReport LastSessionCrashReport { get; set; }

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            AppCenter.Report("error", exception.GetType().FullName + ": " + exception.Message, properties);
        }

        public static Task<bool> HasCrashedInLastSessionAsync() => Task.FromResult(LastSessionCrashReport != null);

        public static Task<ErrorReport> GetLastSessionCrashReportAsync() => Task.FromResult(LastSessionCrashReport);
    }

    public partial class ErrorReport
    {
        public string Id { get; set; }

        public string StackTrace { get; set; }
    }
}
