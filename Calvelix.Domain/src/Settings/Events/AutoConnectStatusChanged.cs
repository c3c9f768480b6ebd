/*
 * Record holding two required flags, IsOn and ShouldConnectImmediately, both of which must be set
 * in every object initializer.
 */
namespace Calvelix.Domain.Settings.Events;

public record AutoConnectStatusChanged
{
    public required bool IsOn { get; init; }
    public required bool ShouldConnectImmediately { get; init; }
}
