using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Events;

public record ScheduledScanStartingSoon : IEvent
{
    public required int Id { get; init; }
    public required ScanType Type { get; init; }
    /// <summary>
    /// Always set to true by the missed-scan notification job.
    /// </summary>
    public required bool IsMissed { get; init; }
}
