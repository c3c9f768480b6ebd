namespace Calvelix.Domain.VPN.Events;

/// <summary>
/// Published as each connection attempt starts; AttemptNr counts within TotalAttemptCount.
/// </summary>
public record VpnConnectionAttemptStarted
{
    public int AttemptNr { get; init; }
    public int TotalAttemptCount { get; init; }
    public VpnProtocol Protocol { get; init; }
}
