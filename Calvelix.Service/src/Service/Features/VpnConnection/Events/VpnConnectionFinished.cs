/*
 * Immutable IEvent record for a finished connection, carrying its id, the requested protocol, the
 * change intent and the connection's duration; each property is required.
 */
using Calvelix.Messaging;
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.Service.Features.VpnConnection.Events;

using VPN = Calvelix.ServiceContracts.VPN.Models;

public record VpnConnectionFinished : IEvent
{
    public required Guid ConnectionId { get; init; }

    public required VPN.VpnProtocol RequestedProtocol { get; init; }

    public required TimeSpan ConnectionDuration { get; init; }

    public required ConnectionChangeIntent ConnectionChangeIntent { get; init; }
}
