namespace Calvelix.AntivirusService.Contracts.NetProtection.Events;

/// <summary>
/// PauseTime is a relative duration, not a point in time to resume.
/// </summary>
public record NetProtectionPaused
{
    /// <summary>
    /// Gets how long NetProtection will be paused.
    /// </summary>
    public required TimeSpan PauseTime { get; init; }
}
