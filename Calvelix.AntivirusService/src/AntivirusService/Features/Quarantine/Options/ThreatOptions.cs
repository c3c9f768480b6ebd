/*
 * Holds a single read-only interval for reappearing unremovable threats, set once at construction.
 */
namespace Calvelix.AntivirusService.Features.Quarantine.Options;

public class ThreatOptions
{
    public ThreatOptions(TimeSpan unremovableThreatReappearInterval)
    {
        UnremovableThreatReappearInterval = unremovableThreatReappearInterval;
    }

    public TimeSpan UnremovableThreatReappearInterval { get; }
}
