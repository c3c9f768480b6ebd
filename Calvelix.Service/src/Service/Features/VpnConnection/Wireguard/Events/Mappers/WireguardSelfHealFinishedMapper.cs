/*
 * Maps the internal WireguardSelfHealFinished event to the contract event, copying only the
 * connection id; the contract type is written in full because the bare name resolves to the
 * internal record.
 */
using Calvelix.Service.Messaging;
using Calvelix.ServiceContracts.VpnConnection.Events;

namespace Calvelix.Service.Features.VpnConnection.Wireguard.Events.Mappers;

public class WireguardSelfHealFinishedMapper : VpnEventMapper<WireguardSelfHealFinished, Calvelix.ServiceContracts.VpnConnection.Events.WireguardSelfHealFinished>
{
    protected override Calvelix.ServiceContracts.VpnConnection.Events.WireguardSelfHealFinished MapInternal(
        WireguardSelfHealFinished @event)
    {
        return new Calvelix.ServiceContracts.VpnConnection.Events.WireguardSelfHealFinished
        {
            ConnectionId = @event.ConnectionId
        };
    }
}
