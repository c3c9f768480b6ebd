/*
 * Reads and writes scan records by passing lambdas to the base class's QueryAsync and Execute
 * helpers. The "latest" lookups sort by Id and take the last match, so the highest Id counts as
 * most recent; most of them skip realtime-protection scans. A realtime scan is reused when one
 * exists: EnsureRealtimeScanExists returns the first one it finds before creating another.
 * Statistics are counted from threats that carry the scan's Id.
 */
using Microsoft.EntityFrameworkCore;
using TelleRen.Persistence.Contracts.Options;
using TelleRen.Persistence.Contracts.Quarantine;
using TelleRen.Persistence.Contracts.Scanning;
using TelleRen.Persistence.EntityFramework.Models;
using Calvelix.Utilities.Timing;

namespace TelleRen.Persistence.EntityFramework.Repositories
{
    public class ScanRepository : RepositoryBase<Scan>, IScanRepository
    {
        /// <summary>
        /// Used only to stamp the start date of a newly created realtime scan.
        /// </summary>
        private readonly ITimeProvider _timeProvider;

        public ScanRepository(ITimeProvider timeProvider, PersistenceOptions persistenceOptions) : base(persistenceOptions)
        {
            _timeProvider = timeProvider;
        }

        public async Task<Scan> GetLatestScan()
        {
            // Picks the highest Id, not the latest StartDate. Returns null when only realtime
            // scans exist or the table is empty.
            return await QueryAsync(db => db.OrderBy(s => s.Id).LastOrDefaultAsync(s => s.Type != ScanType.RealtimeProtection));
        }

        public async Task<Scan> GetLastCompletedScan(ScanType scanType)
        {
            // Completed means not aborted and with an EndDate set; a scan still running has a null
            // EndDate and is skipped.
            return await QueryAsync(db => db.OrderBy(s => s.Id).LastOrDefaultAsync(s => !s.WasAborted && s.EndDate != null && s.Type == scanType));
        }

        public async Task<Scan> GetLastCompletedScan()
        {
            return await QueryAsync(db => db.OrderBy(s => s.Id).LastOrDefaultAsync(s => !s.WasAborted && s.EndDate != null && s.Type != ScanType.RealtimeProtection));
        }

        public async Task<ScanStatistics> GetScanStatistics(int scanId)
        {
            return await QueryAsync<Threat, ScanStatistics>(async (c, threats) =>
            {
                // Threats with a null Type are grouped under the empty string key, so types null,
                // null and "X" give {"": 2, "X": 1}.
                var totalThreatsByType = await
                    threats.Where(t => t.ScanId == scanId)
                        .GroupBy(t => t.Type ?? string.Empty, (key, t) => new ThreatTypeStatistics { ThreatType = key, Count = t.Count() })
                        .ToDictionaryAsync(grp => grp.ThreatType, grp => grp.Count);

                // A second query over the same filter; its result matches the sum of the
                // dictionary counts.
                var totalThreatsFound = await threats.CountAsync(t => t.ScanId == scanId);

                return new ScanStatistics
                {
                    ScanId = scanId,
                    TotalThreatsFound = totalThreatsFound,
                    TotalThreatsByType = totalThreatsByType
                };
            });
        }

        public async Task<int> AddScan(ScanType scanType, int? scheduleId, DateTime startDate, DateTime? endDate = default)
        {
            var scan = new Scan
            {
                Type = scanType,
                ScheduleId = scheduleId,
                StartDate = startDate,
                EndDate = endDate
            };

            // scan.Id is read after Execute finishes, so it holds a store-generated key only if
            // the new row has been saved by then.
            await Execute(async c =>
            {
                return await c.AddAsync(scan);
            });

            return scan.Id;
        }

        public async Task UpdateScan(Scan scan)
        {
            await Execute(c =>
            {
                c.Update(scan);
                return Task.CompletedTask;
            });
        }

        public async Task<int> EnsureRealtimeScanExists()
        {
            var scan = await Execute(async (db) =>
            {
                // Loaded without tracking because only its Id is read afterwards.
                var existingRealTimeScan = await db.AsNoTracking()
                    .Where(s => s.Type == ScanType.RealtimeProtection).FirstOrDefaultAsync();

                if (existingRealTimeScan != default)
                {
                    return existingRealTimeScan;
                }

                var newScan = new Scan
                {
                    StartDate = _timeProvider.NowUtc(),
                    Type = ScanType.RealtimeProtection
                };
                await db.AddAsync(newScan);
                return newScan;
            });

            return scan.Id;
        }
        public async Task<Scan> GetScan(int scanId)
        {
            return await QueryAsync(db => db.FirstOrDefaultAsync(s => s.Id == scanId));
        }

        public async Task<bool> HasCompletedScan()
        {
            // Unlike GetLastCompletedScan, this also counts aborted scans that have an EndDate.
            return await Execute(async c => await c.AnyAsync(s => s.EndDate != null && s.Type != ScanType.RealtimeProtection));
        }
    }
}
