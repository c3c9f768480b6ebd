using Calvelix.Messaging;

namespace Calvelix.Service.Features.VpnConnection.Events;

/// <summary>
/// An event to announce what new connection process has started
/// </summary>
/// <param name="ConnectionId">An id of the connection process, unique per connection request</param>
public record VpnConnectionCreated : IEvent
{
    /// <summary>
    /// Later attempt events of the same request reuse this id.
    /// </summary>
    public required Guid ConnectionId { get; init; }
}
