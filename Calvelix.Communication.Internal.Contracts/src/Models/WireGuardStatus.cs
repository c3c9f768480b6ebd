/*
 * Immutable status snapshot of post-quantum security and network availability, both false unless
 * set.
 */
namespace Calvelix.Communication.Internal.Contracts.Models;

public record WireGuardStatus
{
    public bool IsPostQuantumSecureEnabled { get; init; }
    public bool IsNetworkAvailable { get; init; }
}
