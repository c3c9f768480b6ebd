/*
 * Stores and reads Threat rows through the base repository's QueryAsync and Execute helpers, which
 * hand each lambda the set of threats and, for one query, the set of scans as well. Every status
 * other than Resolved counts as open. Bulk flag changes load threats, change them in memory and
 * then pass them to UpdateMultiple. Realtime-protection queries first get the realtime scan's id
 * from the scan repository and then filter threats by it.
 */
using Microsoft.EntityFrameworkCore;
using TelleRen.Persistence.Contracts.Options;
using TelleRen.Persistence.Contracts.Quarantine;
using TelleRen.Persistence.Contracts.Scanning;

namespace TelleRen.Persistence.EntityFramework.Repositories;

public class ThreatRepository : RepositoryBase<Threat>, IThreatRepository
{
    private readonly IScanRepository _scanRepository;

    public ThreatRepository(PersistenceOptions persistenceOptions, IScanRepository scanRepository)
        : base(persistenceOptions)
    {
        _scanRepository = scanRepository;
    }

    public async Task<Threat> GetThreat(int threatId)
    {
        // SingleAsync throws when no threat has this id, so callers get an exception rather than
        // null.
        return await QueryAsync(s => s.SingleAsync(t => t.Id == threatId));
    }

    public async Task<Threat> GetThreat(string path)
    {
        // Ordering by Id and taking the last picks the open threat with the highest Id at this
        // path, or null if there is none.
        return await QueryAsync(s => s.OrderBy(t => t.Id).LastOrDefaultAsync(x => x.Path == path && x.Status != ThreatStatus.Resolved));
    }

    public async Task<List<Threat>> GetThreats(IEnumerable<int> threatIds)
    {
        // An empty id list gives an empty result.
        return await QueryAsync(s => s.Where(t => threatIds.Contains(t.Id)).ToListAsync());
    }

    public async Task<List<string>> GetThreatQuarantineIds()
    {
        // Threats without a quarantine id are left out, so every entry is non-null; duplicate ids
        // are kept.
        return await QueryAsync(s => s.Where(t => t.QuarantineItemId != null).Select(t => t.QuarantineItemId).ToListAsync());
    }

    public async Task<List<Threat>> GetThreatsToResolve()
    {
        return await QueryAsync(s => s.Where(t => t.IsMarkedForDeletion && t.Status != ThreatStatus.Resolved).ToListAsync());
    }
    
    public async Task<List<Threat>> GetAllUnresolvedThreatsFoundEarlierThan(DateTime time)
    {
        return await QueryAsync(s =>
            s.Where(t => t.Status != ThreatStatus.Resolved && t.FoundDate < time).ToListAsync());
    }
    
    public async Task<List<ThreatDetailsModel>> GetAllUnresolvedThreatsWithDetails()
    {
        // This overload supplies both the threat set and the scan set, so threats can be joined to
        // their scans inside one query.
        return await QueryAsync<Scan, List<ThreatDetailsModel>>(
            async (threats, scans) =>
            {
                var db = threats.Where(t => t.Status != ThreatStatus.Resolved);
                // Each threat keeps only its own scan, or none. A threat with no matching scan
                // gets ScanType.None and is not counted as scheduled.
                return await db.GroupJoin(scans, t => t.ScanId, s => s.Id, (t, s) => new ThreatDetailsModel
                {
                    ThreatId = t.Id,
                    IsMarkedForDeletion = t.IsMarkedForDeletion,
                    QuarantinePath = t.QuarantinePath ?? t.Path,
                    Path = t.Path,
                    FoundDate = t.FoundDate,
                    Name = t.Name,
                    ScanType = s.FirstOrDefault() != null ? s.First().Type : ScanType.None,
                    IsScanScheduled = s.FirstOrDefault() != null && s.First().ScheduleId != null,
                    Type = t.Type,
                    SizeInBytes = t.SizeInBytes,
                    WasReviewed = t.WasReviewed,
                    QuarantineItemId = t.QuarantineItemId,
                    Sha256 = t.Sha256
                }).ToListAsync();
            });
    }

    public async Task<List<Threat>> GetScanThreats(int scanId)
    {
        return await QueryAsync(s => s.Where(t => t.ScanId == scanId).ToListAsync());
    }
    

    public async Task RemoveAllThreats()
    {
        // ExecuteDeleteAsync deletes the rows in the database directly without loading them, so
        // tracked Threat objects are not updated.
        await Execute(async s => await s.ExecuteDeleteAsync());
    }

    public async Task<bool> HasUnresolvedThreats()
    {
        return await QueryAsync(s => s.AnyAsync(t => t.Status != ThreatStatus.Resolved));
    }

    public async Task UpdateMultiple(Threat[] items)
    {
        await Execute(s =>
        {
            // UpdateRange marks every given entity as modified, so all of its columns are written,
            // not only the changed ones; an empty array changes nothing.
            s.UpdateRange(items);
            return Task.CompletedTask;
        });
    }

    public async Task UpdateMarkForDeletion(int threatId, bool shouldBeDeleted)
    {
        // An unknown id makes GetThreat throw here, so nothing is updated.
        var threat = await GetThreat(threatId);
        threat.IsMarkedForDeletion = shouldBeDeleted;
        await UpdateMultiple(new[] { threat });
    }

    public async Task SetMarkedForDeletionForAllUnresolvedThreats(bool value)
    {
        // Only the ids are taken from the joined details; the full entities are then reloaded so
        // they can be updated. For example, three open threats give three ids, three entities and
        // one update of three rows.
        var unresolvedThreats = await GetAllUnresolvedThreatsWithDetails();
        var items = await GetThreats(unresolvedThreats.Select(t => t.ThreatId).ToList());
        foreach (var item in items)
        {
            item.IsMarkedForDeletion = value;
        }
        
        await UpdateMultiple(items.ToArray());
    }

    public async Task ReviewThreats()
    {
        // Threats that are already reviewed are skipped, so only rows whose flag actually changes
        // are written.
        var unresolvedThreats = await QueryAsync(x => x.Where(t => t.Status != ThreatStatus.Resolved && !t.WasReviewed).ToListAsync());

        foreach (var unresolvedThreat in unresolvedThreats)
        {
            unresolvedThreat.WasReviewed = true;
        }

        await UpdateMultiple(unresolvedThreats.ToArray());
    }

    public async Task<long> CountUnresolvedRealtimeProtectionThreats()
    {
        // The count includes only open threats that belong to the realtime scan.
        var realtimeProtectionScanId = await _scanRepository.EnsureRealtimeScanExists();
        {
            return await QueryAsync(x =>
                x.CountAsync(t =>
                    t.ScanId == realtimeProtectionScanId && t.Status != ThreatStatus.Resolved));
        }
    }

    public async Task<Threat> GetLatestRealtimeProtectionThreat()
    {
        var realtimeProtectionScanId = await _scanRepository.EnsureRealtimeScanExists();
        {
            // Resolved threats are included, so this returns the realtime threat with the highest
            // Id whatever its status, or null.
            return await QueryAsync(c =>
                c.Where(t => t.ScanId == realtimeProtectionScanId)
                    .OrderBy(t => t.Id)
                    .LastOrDefaultAsync());
        }
    }

    public async Task AddThreat(Threat threat)
    {
        await Execute(async s =>
        {
            // AddAsync only queues the insert on the context.
            return await s.AddAsync(threat);
        });
    }
}
