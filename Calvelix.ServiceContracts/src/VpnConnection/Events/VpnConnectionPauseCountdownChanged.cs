namespace Calvelix.ServiceContracts.VpnConnection.Events;

public record VpnConnectionPauseCountdownChanged
{
    public required Guid ConnectionId { get; init; }
    public required TimeSpan RemainingTime { get; init; }
}
