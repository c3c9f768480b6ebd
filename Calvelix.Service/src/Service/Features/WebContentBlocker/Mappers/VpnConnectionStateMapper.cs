/*
 * Projects the service-contract VPN connection state into the web content blocker's own model,
 * keeping only the VPN state and the protocol.
 */
using Calvelix.Service.Features.WebContentBlocker.Models;
using VpnConnectionState = Calvelix.ServiceContracts.VpnConnection.Models.VpnConnectionState;

namespace Calvelix.Service.Features.WebContentBlocker.Mappers;

public static class VpnConnectionStateMapper
{
    /// <summary>
    /// When ConnectionDetails is null the protocol becomes null, so IsOpenVpnConnected is false.
    /// </summary>
    public static Calvelix.Service.Features.WebContentBlocker.Models.VpnConnectionState MapToModel(this VpnConnectionState state)
    {
        return new Calvelix.Service.Features.WebContentBlocker.Models.VpnConnectionState
        {
            VpnState = state.VpnState,
            Protocol = state.ConnectionDetails?.Protocol
        };
    }
}
