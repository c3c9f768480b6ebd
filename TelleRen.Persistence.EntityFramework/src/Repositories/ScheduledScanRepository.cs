/*
 * Reads and writes scan schedule rows through the base class's QueryAsync and Execute helpers,
 * each method handing them a lambda over the schedule set. Reads filter by id, by hour and minute,
 * by a list of ids, or by whether EnabledAt is set. Changes to existing rows go out as single
 * ExecuteUpdateAsync or ExecuteDeleteAsync statements keyed by id, so a missing id changes nothing
 * and raises no error. Several updates clear DelayedUntil in the same statement that sets the new
 * value.
 */
using Microsoft.EntityFrameworkCore;
using TelleRen.Persistence.Contracts.Options;
using TelleRen.Persistence.Contracts.ScheduledScans;
using TelleRen.Persistence.Contracts.Scanning;

namespace TelleRen.Persistence.EntityFramework.Repositories;

public class ScheduledScanRepository(PersistenceOptions persistenceOptions) : RepositoryBase<ScanSchedule>(persistenceOptions), IScheduledScanRepository
{
    public async Task<ScanSchedule?> GetScheduledScan(int scheduledScanId)
    {
        // Returns null when no row has the id, and throws if more than one does.
        return await QueryAsync(db => db.SingleOrDefaultAsync(s => s.Id == scheduledScanId));
    }

    public async Task<List<ScanSchedule>> GetScheduledScans()
    {
        return await QueryAsync(db => db.ToListAsync());
    }

    public async Task<List<ScanSchedule>> GetScheduledScans(int hour, int minute)
    {
        // Matches the stored Hour and Minute exactly, so a schedule at 9:00 is found for (9, 0)
        // but not for (9, 1).
        return await QueryAsync(db => db.Where(s => s.Hour == hour && s.Minute == minute ).ToListAsync());
    }

    public async Task<List<ScanSchedule>> GetScheduledScans(IEnumerable<int> ids)
    {
        // The id list becomes an IN filter; an empty list yields an empty result.
        return await QueryAsync(c => c.Where(s => ids.Contains(s.Id)).ToListAsync());
    }

    public async Task<List<ScanSchedule>> GetEnabledScheduledScans()
    {
        // A non-null EnabledAt marks a schedule as enabled; this query and the next one split all
        // rows between them.
        return await QueryAsync(db => db.Where(s => s.EnabledAt != null).ToListAsync());
    }

    public async Task<List<ScanSchedule>> GetDisabledScheduledScans()
    {
        return await QueryAsync(db => db.Where(s => s.EnabledAt == null).ToListAsync());
    }

    public async Task<int> GetScheduledScansCount()
    {
        return await QueryAsync(db => db.CountAsync());
    }

    public async Task AddScheduledScan(ScanSchedule schedule)
    {
        await Execute(async (db) => await db.AddAsync(schedule));
    }

    public async Task UpdateScheduleDetails(int id, ScanType type, string days, int hour, int minute)
    {
        await Execute(async (db) =>
        {
            // The row is read without tracking, so changing it below alters only this copy; the
            // update statement further down is what writes the values.
            var scanSchedule = await db.AsNoTracking()
                .Where(s => s.Id == id)
                .FirstOrDefaultAsync();

            // An unknown id returns without writing anything or signalling the caller.
            if (scanSchedule == null)
            {
                return;
            }
            
            scanSchedule.Type = type;
            scanSchedule.Days = days;

            // A delayed schedule keeps the user's time in OriginalHour/OriginalMinute. For
            // example, with Original 9:00, current 11:00 and a new time of 14:30, the stored
            // values become Hour/Minute 11:00 and Original 14:30.
            if (scanSchedule.DelayHours != null)
            {
                scanSchedule.OriginalHour = hour;
                scanSchedule.OriginalMinute = minute;
            }
            else
            {
                scanSchedule.Hour = hour;
                scanSchedule.Minute = minute;
            }

            // Writes type, days and both time pairs in one statement, so the pair the branch above
            // left alone is written back with its stored value.
            await db
                .Where(s => s.Id == scanSchedule.Id)
                .ExecuteUpdateAsync(s => s.SetProperty(p => p.Hour, scanSchedule!.Hour)
                    .SetProperty(p => p.Minute, scanSchedule!.Minute)
                    .SetProperty(p => p.Days, scanSchedule!.Days)
                    .SetProperty(p => p.OriginalHour, scanSchedule!.OriginalHour)
                    .SetProperty(p => p.OriginalMinute, scanSchedule!.OriginalMinute)
                    .SetProperty(p => p.Type, scanSchedule!.Type));
        });
    }

    public async Task UpdateEnabledAtAndResetDelay(int scheduledScanId, DateTime? enabledAt)
    {
        await Execute(async (db) =>
        {
            // Passing null for enabledAt disables the schedule; either way any pending delay is
            // cleared.
            await db.Where(s => s.Id == scheduledScanId)
                .ExecuteUpdateAsync(s => s.SetProperty(p => p.EnabledAt, enabledAt)
                    .SetProperty(p => p.DelayedUntil, (DateTime?)null));
        });
    }

    public async Task UpdateDelayedUntil(int scheduledScanId, DateTime delayedUntil)
    {
        await Execute(async (db) =>
        {
            await db.Where(s => s.Id == scheduledScanId)
                .ExecuteUpdateAsync(s => s.SetProperty(p => p.DelayedUntil, delayedUntil));
        });
    }

    public async Task UpdateLastTimeScheduledAndResetDelay(int scheduledScanId, DateTime lastTimeScheduled)
    {
        await Execute(async (db) =>
        {
            await db.Where(s => s.Id == scheduledScanId)
                .ExecuteUpdateAsync(s => s.SetProperty(p => p.LastTimeScheduled, lastTimeScheduled)
                    .SetProperty(p => p.DelayedUntil, (DateTime?)null));
        });
    }

    public async Task<ScanSchedule?> DeleteScheduledScan(int scheduledScanId)
    {
        return await Execute(async (db) =>
        {
            // Read before deleting so the removed row's values can be returned; it is null when
            // the id does not exist, and the delete then removes nothing.
            var scheduledScan = await db.AsNoTracking()
                .Where(s => s.Id == scheduledScanId)
                .FirstOrDefaultAsync();

            await db.Where(s => s.Id == scheduledScanId)
                .ExecuteDeleteAsync();

            return scheduledScan;
        });
    }

    public async Task DeleteAllScheduledScans()
    {
        // With no filter, the delete statement removes every row of the set.
        await Execute(db => db.ExecuteDeleteAsync());
    }
}
