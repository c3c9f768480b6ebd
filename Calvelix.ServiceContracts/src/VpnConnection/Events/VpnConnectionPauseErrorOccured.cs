namespace Calvelix.ServiceContracts.VpnConnection.Events;

public record VpnConnectionPauseErrorOccured
{
    public required string ErrorMessage { get; init; }
}
