/*
 * Maps the internal WireguardSelfHealStarted event to its contract counterpart, copying the
 * connection id and action name; the contract type is written in full because the bare name means
 * the internal record.
 */
using Calvelix.Service.Messaging;
using Calvelix.ServiceContracts.VpnConnection.Events;

namespace Calvelix.Service.Features.VpnConnection.Wireguard.Events.Mappers;

public class WireguardSelfHealStartedMapper : VpnEventMapper<WireguardSelfHealStarted, Calvelix.ServiceContracts.VpnConnection.Events.WireguardSelfHealStarted>
{
    protected override Calvelix.ServiceContracts.VpnConnection.Events.WireguardSelfHealStarted MapInternal(
        WireguardSelfHealStarted @event)
    {
        return new Calvelix.ServiceContracts.VpnConnection.Events.WireguardSelfHealStarted
        {
            ConnectionId = @event.ConnectionId,
            SelfHealActionName = @event.SelfHealActionName
        };
    }
}
