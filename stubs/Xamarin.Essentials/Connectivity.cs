// Stand-in for Xamarin.Essentials (not served here), written for this project: Connectivity, read
// from this machine's network interfaces.
using System.Linq;
using System.Net.NetworkInformation;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess
        {
            get
            {
                var up = NetworkInterface.GetAllNetworkInterfaces().Where(n => n.OperationalStatus == OperationalStatus.Up || n.OperationalStatus == OperationalStatus.Unknown).ToList();
                // Any non-loopback interface up or unknown gives Internet here;
                // ConstrainedInternet is never returned.
                if (up.Any(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback))
                {
                    return NetworkAccess.Internet;
                }
                return up.Any() ? NetworkAccess.Local : NetworkAccess.None;
            }
        }
    }
}
