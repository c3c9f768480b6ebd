/*
 * Holds the threat retention period and auto-delete check interval, both fixed at construction and
 * read-only afterwards.
 */
namespace Calvelix.AntivirusService.Features.Quarantine.Options;

public class QuarantineOptions
{
    public QuarantineOptions(TimeSpan threatRetentionPeriod, TimeSpan autoDeleteCheckInterval)
    {
        ThreatRetentionPeriod = threatRetentionPeriod;
        AutoDeleteCheckInterval = autoDeleteCheckInterval;
    }

    public TimeSpan ThreatRetentionPeriod { get; }
    public TimeSpan AutoDeleteCheckInterval { get; }
}
