/*
 * Quartz job payload holding a scheduled scan's Id and ScanType; both are required, so every
 * initializer must set them.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.Utilities.Scheduling.QuartzScheduler;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Jobs.Data;

public record NotifyScheduledScanStartingSoonJobData : IJobData
{
    public required ScanType ScheduledScanType { get; init; }

    public required int Id { get; init; }
}
