using Calvelix.Domain.Locations;
using Calvelix.Utilities.Functional;

namespace Calvelix.Domain.VPN.Events;

/// <summary>
/// Published for an error on one connection attempt, which may still be retried.
/// </summary>
public record VpnErrorOccurredOnConnectionAttempt
{
    public int ErrorCode { get; init; }
    public string ErrorMessage { get; init; }
    public VpnProtocol VpnProtocol { get; init; }
    public Option<Location> Location { get; init; }
}
