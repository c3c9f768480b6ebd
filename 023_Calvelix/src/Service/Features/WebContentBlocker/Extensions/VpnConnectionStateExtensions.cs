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
            if (state.Protocol == VpnProtocol.Wireguard)
            {
                return [NetworkAdapterTypes.Ethernet, NetworkAdapterTypes.WiFi];
            }
            if (state.Protocol is VpnProtocol.Openvpn or VpnProtocol.Obfuscated)
            {
                return [NetworkAdapterTypes.Ethernet, NetworkAdapterTypes.Tap];
            }
        }
        // Any other case, disconnected or another protocol, yields Ethernet alone.
        return [NetworkAdapterTypes.Ethernet];
    }
}
