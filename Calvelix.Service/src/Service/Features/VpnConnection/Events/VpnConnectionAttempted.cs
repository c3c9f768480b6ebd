using Calvelix.Messaging;
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Service.Features.VpnConnection.Events;

/// <summary>
/// An event to announce that the service has attempted to connect to VPN
/// </summary>
/// <param name="ConnectionId">An id of the connection process, unique per connection request</param>
/// <param name="AttemptNr">Attemp number of this attempt</param>
/// <param name="TotalAttemptCount">How many times attempt to connect will be made</param>
/// <param name="Protocol">What VPN protocol has been used to try and connect</param>
/// <param name="RetryReason">Why did a retry happen</param>
public record VpnConnectionAttempted : IEvent
{
    /// <summary>
    /// Matches the id in VpnConnectionCreated, so all events of one request can be grouped.
    /// </summary>
    public required Guid ConnectionId { get; init; }
    public required int AttemptNr { get; init; }
    public required int TotalAttemptCount { get; init; }
    public required VpnProtocol Protocol { get; init; }
    /// <summary>
    /// The only optional property; null means no retry reason was supplied.
    /// </summary>
    public string? RetryReason { get; init; }
}
