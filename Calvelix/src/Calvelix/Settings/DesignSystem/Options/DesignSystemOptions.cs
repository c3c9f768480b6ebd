/*
 * Options record bound from the configuration section named by ConfigurationSection.
 */
namespace Calvelix.Settings.DesignSystem.Options;

public record DesignSystemOptions
{
  public const string ConfigurationSection = "designSystemOptions";

  public required bool IsTestPreviewEnabled { get; init; }
}
