using Calvelix.Messaging;
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Service.Features.VpnConnection.Events;

/// <summary>
/// Event to announce that VPN connection attempt has failed
/// </summary>
/// <param name="ConnectionId">An id of the connection process, unique per connection request</param>
/// <param name="ErrorCode">Standard problel classification code based off OpenVpn codes</param>
/// <param name="ErrorMessage">An error message generated while trying to connect</param>
/// <param name="Exception">Full exception generated during the attempt process</param>
/// <param name="AttemptNumber">Attemp number in the current cycle</param>
/// <param name="Location">Location of the VPN server</param>
/// <param name="IsLastAttempt">Flag to indicate if this atempt was the last one in the cycle</param>
public record VpnConnectionAttemptFailed : IEvent
{
    public required Guid ConnectionId { get; init; }
    public required VpnProtocol Protocol { get; init; }
    public required Location Location { get; init; }
    /// <summary>
    /// Required and non-nullable, unlike VpnConnectionException.ErrorCode, so a null code must be
    /// mapped to a value before this event is raised.
    /// </summary>
    public required int ErrorCode { get; init; }
    public required string ErrorMessage { get; init; }
    /// <summary>
    /// Keeps the full exception, including inner exceptions and stack trace, beyond ErrorMessage.
    /// </summary>
    public required Exception Exception { get; init; }
    public required int AttemptNumber { get; init; }
    public required bool IsLastAttempt { get; init; }
}
