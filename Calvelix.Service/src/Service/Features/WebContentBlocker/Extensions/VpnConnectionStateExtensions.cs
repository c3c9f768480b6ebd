/*
 * Maps a VPN connection state to the network adapter types it affects, and the list always starts
 * with the default gateway adapter.
 */
using Calvelix.Infrastructure.Networking.NetworkAdapters.Enums;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Extensions;

public static class VpnConnectionStateExtensions
{
    public static List<NetworkAdapterTypes> ToAffectedNetworkAdapterTypes(this VpnConnectionState state)
    {
        if (state.IsVpnConnected)
        {
            if (state.Protocol == VpnProtocol.WireGuard)
            {
                return [NetworkAdapterTypes.DefaultGatewayAdapter, NetworkAdapterTypes.CalvelixWireguardAdapter];
            }
            if (state.Protocol is VpnProtocol.OpenVpnTcp or VpnProtocol.OpenVpnUdp)
            {
                return [NetworkAdapterTypes.DefaultGatewayAdapter, NetworkAdapterTypes.CalvelixOpenVpnAdapter];
            }
        }
        // Reached when no VPN is connected, or when a connected session uses a protocol that is
        // neither WireGuard nor OpenVPN TCP or UDP.
        return [NetworkAdapterTypes.DefaultGatewayAdapter];
    }
}
