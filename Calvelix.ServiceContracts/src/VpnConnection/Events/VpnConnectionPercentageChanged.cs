namespace Calvelix.ServiceContracts.VpnConnection.Events;

public record VpnConnectionPercentageChanged
{
    public required Guid ConnectionId { get; init; }
    public required int Percentage { get; init; }
}
