namespace Calvelix.ServiceContracts.VpnConnection.Events;

public record VpnConnectionNetworkChecked
{
    public required DateTimeOffset StartedAt { get; init; }
    public required DateTimeOffset FinishedAt { get; init; }
    public required bool IsAvailable { get; init; }
}
