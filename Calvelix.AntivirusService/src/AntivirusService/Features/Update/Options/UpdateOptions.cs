namespace Calvelix.AntivirusService.Features.Update.Options;

/// <summary>
/// Bound from the "UpdateOptions" configuration section.
/// </summary>
public record UpdateOptions
{
    /// <summary>
    /// How often the periodic update check runs, and how old the last update may be before it is due.
    /// </summary>
    public required TimeSpan UpdateInterval { get; init; }

    /// <summary>
    /// Updates closer together than this are skipped.
    /// </summary>
    public required TimeSpan MinimumUpdateInterval { get; init; }
}
