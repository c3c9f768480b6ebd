/*
 * Immutable event record with one required flag saying whether the default domain is available.
 */
namespace Calvelix.Domain.Network.Events;

public record DefaultDomainAvailabilityChanged
{
    public required bool IsDefaultDomainAvailable { get; init; }
}
