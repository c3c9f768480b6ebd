// Stand-in for the SimpleWifi package, which NuGet does not serve here. The real package asks the
// Windows WLAN service (wlanapi.dll); this machine has no such service and no Wi-Fi interface, so
// the client lists no interfaces: callers see "not connected to any Wi-Fi".
using SimpleWifi.Win32.Interop;

namespace SimpleWifi.Win32
{
    public class WlanClient
    {
        /// <summary>
        /// The Wi-Fi interfaces of this machine; none here.
        /// </summary>
        public WlanInterface[] Interfaces { get; } = Array.Empty<WlanInterface>();
    }

    public class WlanInterface
    {
        internal WlanInterface(WlanInterfaceState interfaceState, WlanConnectionAttributes currentConnection)
        {
            InterfaceState = interfaceState;
            CurrentConnection = currentConnection;
        }

        public WlanInterfaceState InterfaceState { get; }

        public WlanConnectionAttributes CurrentConnection { get; }
    }
}

namespace SimpleWifi.Win32.Interop
{
    public enum WlanInterfaceState
    {
        NotReady = 0,
        Connected = 1,
        AdHocNetworkFormed = 2,
        Disconnecting = 3,
        Disconnected = 4,
        Associating = 5,
        Discovering = 6,
        Authenticating = 7
    }

    public struct WlanConnectionAttributes
    {
        public string profileName;
        public WlanSecurityAttributes wlanSecurityAttributes;
    }

    public struct WlanSecurityAttributes
    {
        public bool securityEnabled;
    }
}
