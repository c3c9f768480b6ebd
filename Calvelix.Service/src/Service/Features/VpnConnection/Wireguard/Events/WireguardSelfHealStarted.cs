/*
 * Event giving the connection id and the name of a started self-heal action.
 */
using Calvelix.Messaging;

namespace Calvelix.Service.Features.VpnConnection.Wireguard.Events;

public record WireguardSelfHealStarted : IEvent
{
    public Guid ConnectionId { get; init; }

    public string SelfHealActionName { get; init; }
}
