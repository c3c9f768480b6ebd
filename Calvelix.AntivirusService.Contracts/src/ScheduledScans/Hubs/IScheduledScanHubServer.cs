/*
 * Asynchronous contract for scheduled scans: queries, create and update through request objects,
 * enable or disable by int id, delay, a startup setting and the next run time.
 */
using Calvelix.AntivirusService.Contracts.ScheduledScans.Models;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Requests;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Responses;

namespace Calvelix.AntivirusService.Contracts.ScheduledScans.Hubs;

public interface IScheduledScanHubServer {
    Task<bool> AreAllScheduledScansDisabled();
    Task<bool> HasOtherScheduledScansAtTime(HasOtherScheduledScansAtTimeRequest request);
    Task<ScheduledScanModel> GetScheduledScan(int scheduledScanId);
    Task<GetScheduledScansResponse> GetScheduledScans();
    Task CreateScheduledScan(CreateScheduledScanRequest request);
    Task UpdateScheduledScan(UpdateScheduledScanRequest request);
    Task EnableScheduledScan(int scheduleId);
    Task DisableScheduledScan(int scheduleId);
    Task ConfigureStartup(bool shouldStartOnStartup);
    /// <summary>
    /// The delay is a TimeSpan applied to the schedule with the given id.
    /// </summary>
    Task DelayScheduledScan(int scheduleId, TimeSpan delay);
    /// <summary>
    /// The result is a nullable DateTimeOffset, so every caller must handle a null next time.
    /// </summary>
    Task<DateTimeOffset?> GetNextScheduleTime(int scheduledScanId);
}
