/*
 * Creates, edits, enables, disables and delays scheduled scans, and reads each scan's next run
 * time, which may be null.
 */
using Calvelix.AntivirusService.Contracts.ScheduledScans.Models;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Requests;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public interface IScheduledScanClient
{
    Task<Result<bool>> AreAllScheduledScansDisabled();
    /// <summary>
    /// Takes the scan's own id together with a time of day and a set of weekdays, for example 9, 30
    /// and Monday, and looks for other scheduled scans in that slot.
    /// </summary>
    Task<Result<bool>> HasOtherScheduledScansAtTime(int scheduledScanId, int hour, int minute, DayOfWeek[] days);
    Task<Result<ScheduledScanModel>> GetScheduledScan(int scheduledScanId);
    Task<Result<ScheduledScanModel[]>> GetScheduledScans();
    Task<Result> CreateScheduledScan(CreateScheduledScanRequest request);
    Task<Result> UpdateScheduledScan(UpdateScheduledScanRequest request);
    Task<Result> EnableScheduledScan(int scheduledScanId);
    Task<Result> DisableScheduledScan(int scheduledScanId);
    Task<Result> ConfigureStartup(bool shouldStartOnStartup);
    Task<Result> DelayScheduledScan(int scheduledScanId, TimeSpan delay);
    Task<Result<DateTimeOffset?>> GetNextScheduleTime(int scheduledScanId);
}
