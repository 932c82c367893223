// Stand-in for Microsoft.AppCenter (not served here), written for this project: the analytics calls
// the app makes, written plainly to the trace log instead of being sent to App Center.
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static string UserId { get; private set; }

        public static void SetUserId(string userId)
        {
            UserId = userId;
            Trace.WriteLine($"AppCenter user: {userId}");
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            var props = properties == null ? "" : " " + string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}"));
            Trace.WriteLine($"AppCenter event: {name}{props}");
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    // The app imports this namespace and calls nothing in it.
    public static class Crashes
    {
    }
}
