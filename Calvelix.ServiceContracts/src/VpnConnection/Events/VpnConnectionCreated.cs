namespace Calvelix.ServiceContracts.VpnConnection.Events;

public record VpnConnectionCreated
{
    public required Guid ConnectionId { get; init; }
}
