/*
 * Immutable IEvent record carrying an error code and message for one connection, with its
 * protocol, location, reason and intent; all seven properties are required, so every initializer
 * must set each.
 */
using Calvelix.Messaging;
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.Service.Features.VpnConnection.Events;

using VPN = Calvelix.ServiceContracts.VPN.Models;

public record VpnConnectionErrorOccured : IEvent
{
    public required Guid ConnectionId { get; init; }

    public required VPN.VpnProtocol Protocol { get; init; }

    public required int ErrorCode { get; init; }

    public required string ErrorMessage { get; init; }

    public required VPN.Location Location { get; init; }

    public required ConnectionReason ConnectionReason { get; init; }

    public required ConnectionChangeIntent ConnectionChangeIntent { get; init; }
}
