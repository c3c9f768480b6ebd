/*
 * Immutable event record stating whether post-quantum security is enabled.
 */
namespace Calvelix.ServiceContracts.VpnConnection.Events;

public record PostQuantumStateChanged
{
    public required bool IsPostQuantumSecureEnabled { get; init; }
}
