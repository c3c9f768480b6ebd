/*
 * Internal event for an unexpected disconnect, holding the connection id, protocol and location;
 * all three must be set when created.
 */
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Service.Features.VpnConnection.Events;

public record VpnConnectionUnexpectedlyDisconnected : IEvent
{
    public required Guid ConnectionId { get; init; }
    public required VpnProtocol Protocol { get; init; }
    public required Location Location { get; init; }
}
