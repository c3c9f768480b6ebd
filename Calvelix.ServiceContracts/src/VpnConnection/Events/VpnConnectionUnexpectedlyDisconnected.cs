/*
 * Record naming a connection by Guid with its VpnProtocol and Location, all required; it does not
 * implement IEvent.
 */
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.ServiceContracts.VpnConnection.Events;

public record VpnConnectionUnexpectedlyDisconnected
{
    public required Guid ConnectionId { get; init; }
    public required VpnProtocol Protocol { get; init; }
    public required Location Location { get; init; }
}
