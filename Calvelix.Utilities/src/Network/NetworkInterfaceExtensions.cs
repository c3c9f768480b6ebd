using System.Net.NetworkInformation;

namespace Calvelix.Utilities.Network;

public static class NetworkInterfaceExtensions
{
    /// <summary>
    /// Tunnel and dial-up adapters, OpenVPN's TAP adapter and adapters whose name or description
    /// holds "Virtual" are virtual.
    /// </summary>
    public static bool IsVirtual(this NetworkInterface networkInterface) =>
        networkInterface.NetworkInterfaceType is NetworkInterfaceType.Tunnel or NetworkInterfaceType.Ppp
        || networkInterface.Description.Equals(Constants.OpenVpnTapAdapter, StringComparison.OrdinalIgnoreCase)
        || networkInterface.Description.Contains(Constants.VirtualAdapterMarker, StringComparison.OrdinalIgnoreCase)
        || networkInterface.Name.Contains(Constants.VirtualAdapterMarker, StringComparison.OrdinalIgnoreCase);
}
