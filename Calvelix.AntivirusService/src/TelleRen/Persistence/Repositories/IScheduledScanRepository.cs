/*
 * Persists scan schedules. Callers can read one schedule, all of them, those at a given time,
 * those with given ids, or only the enabled ones; count them and check whether any exist or all
 * are disabled; and add schedules, update their details and timestamps, or delete them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Calvelix.AntivirusService.Contracts.Models;
using Calvelix.AntivirusService.Contracts.Models.Persistence;

namespace TelleRen.Persistence.Repositories
{
    public interface IScheduledScanRepository
    {
        Task<ScanSchedule> GetScheduledScan(int scheduledScanId);

        Task<List<ScanSchedule>> GetScheduledScans();
        /// <summary>
        /// Filters schedules by the hour and minute they are set to run.
        /// </summary>
        Task<List<ScanSchedule>> GetScheduledScans(int hour, int minute);
        Task<List<ScanSchedule>> GetScheduledScans(IEnumerable<int> ids);
        Task<List<ScanSchedule>> GetEnabledScheduledScans();

        Task<int> GetScheduledScansCount();

        Task<bool> HasScheduledScans();

        Task<bool> AllScheduledScansDisabled();

        Task AddScheduledScan(ScanSchedule schedule);

        /// <summary>
        /// The days arrive as a single string, so callers must pass the same form the repository
        /// stores.
        /// </summary>
        Task UpdateScheduleDetails(int id, ScanType type, string days, int hour, int minute);

        Task UpdateEnabledAt(int scheduledScanId, System.DateTime? enabledAt);

        Task UpdateLastTimeScheduled(int scheduledScanId, System.DateTime? lastTimeScheduled);

        /// <summary>
        /// Returns the schedule that was deleted.
        /// </summary>
        Task<ScanSchedule> DeleteScheduledScan(int scheduledScanId);

        Task DeleteAllScheduledScans();
    }
}
