using Calvelix.Utilities.Scheduling.QuartzScheduler;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Jobs.Data;

public record NotifyMissedScheduledScanStartingSoonJobData : IJobData
{
    /// <summary>
    /// Fixed at 1, so every instance has the same Id and, with no other state, all instances
    /// compare equal.
    /// </summary>
    public int Id => 1; // There is no need to differentiate per-schedule if the scheduler is job already gone from the queue
}
