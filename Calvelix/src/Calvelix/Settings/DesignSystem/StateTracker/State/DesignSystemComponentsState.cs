/*
 * Snapshot of component busy and inverted flags, implementing IState; both must be set at
 * creation.
 */
using Calvelix.Common.StateTracking;

namespace Calvelix.Settings.DesignSystem.StateTracker.State;

public record DesignSystemComponentsState : IState
{
  public required bool IsBusyModeEnabled { get; init; }

  public required bool IsInvertedModeEnabled { get; init; }
}
