using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;

namespace Calvelix.Vpn.VpnSessionStatistics;

public static class VpnStateChangedExtensions
{
    /// <summary>
    /// True when the VPN is connected again straight after reconnecting.
    /// </summary>
    public static bool HasReconnected(this VpnStateChanged message) =>
        message.State == VpnState.Connected && message.PreviousState == VpnState.Reconnecting;
}
