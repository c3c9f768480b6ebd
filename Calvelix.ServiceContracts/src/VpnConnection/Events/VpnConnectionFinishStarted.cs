using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.ServiceContracts.VpnConnection.Events;

public record VpnConnectionFinishStarted
{
    public required Guid ConnectionId { get; init; }
    public required ConnectionChangeIntent ConnectionChangeIntent { get; init; }
    public required bool WasConnected { get; init; }
}
