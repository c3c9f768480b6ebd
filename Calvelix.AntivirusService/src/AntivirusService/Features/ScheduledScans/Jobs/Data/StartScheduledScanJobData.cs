/*
 * Quartz job payload carrying the required Id of the scheduled scan to start.
 */
using Calvelix.Utilities.Scheduling.QuartzScheduler;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Jobs.Data;

public record StartScheduledScanJobData : IJobData
{
    public required int Id { get; init; }
}
