/*
 * Async contract over scan schedules identified by int id, with lookups by id, by a set of ids, by
 * enabled state, or by hour and minute. Changes go through narrow update methods rather than a
 * whole-object save, and deleting one schedule returns the removed ScanSchedule.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TelleRen.Persistence.Contracts.Scanning;

namespace TelleRen.Persistence.Contracts.ScheduledScans;

public interface IScheduledScanRepository
{
    Task<ScanSchedule> GetScheduledScan( int scheduledScanId );

    Task<List<ScanSchedule>> GetScheduledScans();

    Task<List<ScanSchedule>> GetScheduledScans( int hour, int minute );

    Task<List<ScanSchedule>> GetScheduledScans( IEnumerable<int> ids );

    Task<List<ScanSchedule>> GetEnabledScheduledScans();

    Task<List<ScanSchedule>> GetDisabledScheduledScans();

    Task<int> GetScheduledScansCount();

    Task AddScheduledScan( ScanSchedule schedule );

    /// <summary>
    /// days is passed as one string, alongside separate int hour and minute values.
    /// </summary>
    Task UpdateScheduleDetails( int id, ScanType type, string days, int hour, int minute );

    /// <summary>
    /// enabledAt is nullable, so the same call can also store a cleared enabled time.
    /// </summary>
    Task UpdateEnabledAtAndResetDelay( int scheduledScanId, DateTime? enabledAt );

    Task UpdateDelayedUntil( int scheduledScanId, DateTime delayedUntil );

    Task UpdateLastTimeScheduledAndResetDelay( int scheduledScanId, DateTime lastTimeScheduled );

    Task<ScanSchedule> DeleteScheduledScan( int scheduledScanId );

    Task DeleteAllScheduledScans();
}
