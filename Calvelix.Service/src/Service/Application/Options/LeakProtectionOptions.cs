/*
 * Leak-protection settings bound from the configuration section named by
 * LeakProtectionOptionSection.
 */
namespace Calvelix.Service.Application.Options;

public record LeakProtectionOptions
{
    public const string LeakProtectionOptionSection = "LeakProtectionOptions";

    public required TimeSpan LeakProtectionEnableTimeout { get; init; }
    public required bool UseSharkDivertDhcp121Rules { get; init; }
}
