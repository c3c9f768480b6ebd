/*
 * Stores path-based scan exclusions through the shared repository base. Each method runs as one
 * locked context operation, and writes are saved after the delegate returns.
 */
using Microsoft.EntityFrameworkCore;
using TelleRen.Persistence.Contracts.Exclusions;
using TelleRen.Persistence.Contracts.Options;

namespace TelleRen.Persistence.EntityFramework.Repositories;

public class ScanExclusionRepository(PersistenceOptions persistenceOptions) : RepositoryBase<Exclusion>(persistenceOptions), IScanExclusionRepository
{
    public async Task<List<Exclusion>> GetExclusions()
        => await QueryAsync(c => c.ToListAsync());

    public async Task<Exclusion[]> AddExclusions(Exclusion[] exclusions)
        => await Execute(async db =>
        {
            // Paths are compared in lowercase. For example, inputs c:\a and c:\b checked against a
            // stored C:\A lead to only c:\b being added and returned.
            var exclusionPaths = exclusions.Select(e => e.FilePath.ToLower()).ToArray();
            var existingExclusionsPaths = await db.Select(e => e.FilePath.ToLower())
                .Where(p => exclusionPaths.Contains(p))
                .ToArrayAsync();

            var exclusionsToAdd = exclusions.Where(e => !existingExclusionsPaths.Contains(e.FilePath, StringComparer.InvariantCultureIgnoreCase)).ToArray();

            await db.AddRangeAsync(exclusionsToAdd);

            return exclusionsToAdd;
        });

    public async Task RemoveExclusion(string path)
        => await Execute(async db => await db.Where(e => e.FilePath == path).ExecuteDeleteAsync());

    public async Task<bool> AddOrUpdateExclusion(Exclusion exclusion)
        => await Execute(async db =>
        {
            // The check runs before the removal, so the result is true only when no entry had this
            // exact path, which means the exclusion is new rather than a replacement.
            var containsExclusion = await db.AnyAsync(e => e.FilePath == exclusion.FilePath);

            // Remove existing exclusions with the same path
            db.RemoveRange(db.Where(e => e.FilePath == exclusion.FilePath));

            // The removal and this insert are both tracked, and Execute's SaveChangesAsync saves
            // them together.
            await db.AddAsync(exclusion);

            return !containsExclusion;
        });

    public async Task<int> GetCount()
        => await QueryAsync(db => db.CountAsync());
}
