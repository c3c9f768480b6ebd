/*
 * Passes WireGuard status events through unchanged, returning the same instance it receives.
 */
using Calvelix.ServiceContracts.VPN.Wireguard;

namespace Calvelix.Service.Messaging.Mappers;

public class WireguardStatusChangedMapper : VpnEventMapper<WireguardStatusChanged, WireguardStatusChanged>
{
    protected override WireguardStatusChanged MapInternal(WireguardStatusChanged @event) => @event;
}
