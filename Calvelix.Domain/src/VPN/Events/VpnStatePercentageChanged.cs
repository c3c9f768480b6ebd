/*
 * Immutable event record that carries a required integer percentage for VPN state.
 */
namespace Calvelix.Domain.VPN.Events;

public record VpnStatePercentageChanged
{
    public required int Percentage { get; init; }
}
