/*
 * Immutable event record carrying a required IRestrictedModeState value, named for use in
 * analytics.
 */
namespace Calvelix.Domain.Resiliency.Events;

public record RestrictedModeStateChangedAnalytics
{
    public required IRestrictedModeState State { get; init; }
}
