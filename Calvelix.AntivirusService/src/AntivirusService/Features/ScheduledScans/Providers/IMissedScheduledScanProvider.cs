using NLog;
using Quartz;
using TelleRen.Persistence.Contracts.ScheduledScans;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Models;
using Calvelix.AntivirusService.Features.ScheduledScans.Mappers;
using Calvelix.Utilities.Scheduling.QuartzScheduler;
using Calvelix.Utilities.Scheduling.QuartzScheduler.Extensions;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Providers;

/// <summary>
/// Contract of MissedScheduledScanProvider, as its callers use it.
/// </summary>
public interface IMissedScheduledScanProvider
{
    /// <summary>
    /// Checks one schedule against the current UTC time. Disabled schedules and schedules delayed
    /// past now are never reported as missed.
    /// </summary>
    bool IsMissed(ScanSchedule scanSchedule);
    /// <summary>
    /// Returns mapped models for every stored schedule missed up to untilDate, which is converted
    /// from UTC to local time.
    /// </summary>
    Task<List<ScheduledScanModel>> GetMissedScheduledScans(DateTime untilDate);
    Task<List<ScheduledScanModel>> GetMissedScheduledScans();
}
