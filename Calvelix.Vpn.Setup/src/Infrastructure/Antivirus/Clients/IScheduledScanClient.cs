/*
 * Asynchronous contract for scheduled scans: existence and all-disabled checks, reading one scan
 * by id or all of them, create and update through request objects, and enable, disable and delete
 * by id.
 */
using System;
using System.Threading.Tasks;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Models;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Requests;

namespace Calvelix.Infrastructure.Antivirus.Clients
{
    public interface IScheduledScanClient
    {
        Task<bool> HasScheduledScans();

        Task<bool> AllScheduledScansDisabled();

        /// <summary>
        /// scheduledScanId identifies the scan that the given hour, minute and DayOfWeek array are
        /// compared against.
        /// </summary>
        Task<bool> HasOtherScheduledScansAtTime(int scheduledScanId, int hour, int minute, DayOfWeek[] days);

        Task<ScheduledScanModel> GetScheduledScan(int scheduledScanId);
        
        Task<ScheduledScanModel[]> GetScheduledScans();

        Task CreateScheduledScan(CreateScheduledScanRequest request);

        Task UpdateScheduledScan(UpdateScheduledScanRequest request);

        Task EnableScheduledScan(int scheduledScanId);

        Task DisableScheduledScan(int scheduledScanId);

        Task DeleteSchedule(int scheduleId);
    }
}
