namespace Calvelix.AntivirusService.Features.ProtectionStatus.Options;

/// <summary>
/// Bound from the "ProtectionStatus" configuration section.
/// </summary>
public record ProtectionStatusOptions
{
    public required TimeSpan TurningOnProtectionsInterval { get; init; }
}
