// Stand-in for the ManagedNativeWifi package, which NuGet does not serve here. The real package
// asks the Windows WLAN service (wlanapi.dll); this machine has no such service and no Wi-Fi
// interface, so the enumerations are empty: callers see "not connected to any Wi-Fi".
namespace ManagedNativeWifi
{
    public static class NativeWifi
    {
        /// <summary>
        /// The connection of each Wi-Fi interface; none here.
        /// </summary>
        public static IEnumerable<InterfaceConnectionInfo> EnumerateInterfaceConnections()
        {
            return Enumerable.Empty<InterfaceConnectionInfo>();
        }

        /// <summary>
        /// The networks the Wi-Fi interfaces can see; none here.
        /// </summary>
        public static IEnumerable<AvailableNetworkPack> EnumerateAvailableNetworks()
        {
            return Enumerable.Empty<AvailableNetworkPack>();
        }
    }

    public enum InterfaceState
    {
        NotReady,
        Connected,
        AdHocNetworkFormed,
        Disconnecting,
        Disconnected,
        Associating,
        Discovering,
        Authenticating
    }

    public class InterfaceConnectionInfo
    {
        public InterfaceConnectionInfo(InterfaceState state, string profileName)
        {
            State = state;
            ProfileName = profileName;
        }

        public InterfaceState State { get; }

        public string ProfileName { get; }
    }

    public class AvailableNetworkPack
    {
        public AvailableNetworkPack(NetworkIdentifier ssid, string profileName, bool isSecurityEnabled)
        {
            Ssid = ssid;
            ProfileName = profileName;
            IsSecurityEnabled = isSecurityEnabled;
        }

        public NetworkIdentifier Ssid { get; }

        public string ProfileName { get; }

        public bool IsSecurityEnabled { get; }
    }

    /// <summary>
    /// A network's SSID: raw bytes, shown as UTF-8 text.
    /// </summary>
    public class NetworkIdentifier
    {
        private readonly byte[] _rawBytes;

        public NetworkIdentifier(byte[] rawBytes)
        {
            _rawBytes = rawBytes ?? Array.Empty<byte>();
        }

        public override string ToString() => System.Text.Encoding.UTF8.GetString(_rawBytes);
    }
}
