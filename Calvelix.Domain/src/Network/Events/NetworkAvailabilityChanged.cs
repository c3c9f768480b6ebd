/*
 * Immutable event record giving network availability, plus a flag for whether it is a reconnect.
 */
namespace Calvelix.Domain.Network.Events;

public record NetworkAvailabilityChanged
{
    public required bool IsAvailable { get; init; }
    public required bool IsReconnect { get; init; }
}
