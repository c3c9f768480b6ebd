using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.ServiceContracts.VpnConnection.Events;

public record VpnConnectionAttempted
{
    public required Guid ConnectionId { get; init; }
    public required int AttemptNr { get; init; }
    public required int TotalAttemptCount { get; init; }
    public required VpnProtocol Protocol { get; init; }
    public string? RetryReason { get; init; }
}
