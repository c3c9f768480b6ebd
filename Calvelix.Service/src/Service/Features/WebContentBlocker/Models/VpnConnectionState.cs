/*
 * Holds the VPN state and protocol that the web content blocker needs.
 */
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Models;

public record VpnConnectionState
{
    public required VpnState VpnState { get; init; }
    public required VpnProtocol? Protocol { get; init; }
    public bool IsVpnConnected => VpnState == VpnState.Connected;
    /// <summary>
    /// False whenever the protocol is null or is not one of the two OpenVPN variants, even while
    /// connected.
    /// </summary>
    public bool IsOpenVpnConnected => VpnState == VpnState.Connected && Protocol is VpnProtocol.OpenVpnTcp or VpnProtocol.OpenVpnUdp;
}
