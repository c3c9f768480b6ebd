using Calvelix.ServiceContracts.PauseVpn;

namespace Calvelix.ServiceContracts.VpnConnection.Events;

public record VpnConnectionPauseStateChanged
{
    public required Guid ConnectionId { get; init; }
    public required PauseStates NewState { get; init; }
}
