using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.ServiceContracts.VpnConnection.Events;

public record VpnConnectionAttemptFailed
{
    public required Guid ConnectionId { get; init; }
    public required VpnProtocol Protocol { get; init; }
    public required Location Location { get; init; }
    public required int ErrorCode { get; init; }
    public required string ErrorMessage { get; init; }
    public required int AttemptNumber { get; init; }
    public required bool IsLastAttempt { get; init; }
}
