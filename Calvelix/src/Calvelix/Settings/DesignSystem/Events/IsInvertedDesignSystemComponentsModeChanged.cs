/*
 * Event payload carrying whether inverted design-system components mode is now enabled.
 */
namespace Calvelix.Settings.DesignSystem.Events;

public record IsInvertedDesignSystemComponentsModeChanged
{
  public required bool IsInvertedModeEnabled { get; init; }
}
