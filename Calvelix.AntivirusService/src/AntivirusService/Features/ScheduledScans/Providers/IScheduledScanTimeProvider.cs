using Quartz;
using TelleRen.Persistence.Contracts.ScheduledScans;
using Calvelix.AntivirusService.Features.ScheduledScans.Mappers;
using Calvelix.Utilities.Scheduling.QuartzScheduler;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Providers;

/// <summary>
/// Contract of ScheduledScanTimeProvider, as its callers use it.
/// </summary>
public interface IScheduledScanTimeProvider
{
    DateTimeOffset? GetNextScheduleTime(ScanSchedule scanSchedule);
}
