namespace Calvelix.AntivirusService.Contracts.NetProtection.Events;

/// <summary>
/// ResumingIn is the remaining duration, e.g. 00:01:00 for one minute left.
/// </summary>
public record NetProtectionResumingSoon
{
    /// <summary>
    /// Gets Time span when NetProtection will resume.
    /// </summary>
    public required TimeSpan ResumingIn { get; init; }
}
