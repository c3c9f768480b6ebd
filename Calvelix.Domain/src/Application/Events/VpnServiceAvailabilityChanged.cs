/*
 * Immutable event record carrying one required flag for whether the service is connected.
 */
namespace Calvelix.Domain.Application.Events;

public record VpnServiceAvailabilityChanged
{
    public required bool IsConnected { get; init; }
}
