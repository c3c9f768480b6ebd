/*
 * Reads, adds, counts and deletes trusted application records by passing queries and commands to
 * the RepositoryBase helpers QueryAsync and Execute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TelleRen.Persistence.Contracts.Options;
using TelleRen.Persistence.Contracts.WebcamProtection;

namespace TelleRen.Persistence.EntityFramework.Repositories
{
    /// <inheritdoc/>
    public class TrustedAppRepository : RepositoryBase<TrustedApp>, ITrustedAppRepository
    {
        public TrustedAppRepository(PersistenceOptions persistenceOptions) : base(persistenceOptions)
        {
        }
        public async Task<List<TrustedApp>> GetTrustedApps()
        {
            return await QueryAsync(db => db.ToListAsync());
        }

        public async Task<long> GetTrustedAppCount()
        {
            return await QueryAsync(db => db.LongCountAsync());
        }

        public Task<TrustedApp?> GetTrustedAppByPath(string appPath)
        {
            // Matches case-insensitively on the end of the stored path, so a shorter trailing path
            // can find a longer stored one. SingleOrDefaultAsync throws if more than one record
            // matches.
            return QueryAsync(db => db.SingleOrDefaultAsync(a => a.AppPath.ToLower().EndsWith(appPath.ToLower())));
        }

        public async Task AddTrustedApps(TrustedApp[] trustedApps)
        {
            await Execute(db => db.AddRangeAsync(trustedApps));
        }

        public async Task<List<TrustedApp>> RemoveTrustedApps(IEnumerable<int> trustedAppIds)
        {
            // Materialized once so both queries use the same id set without enumerating the input
            // twice.
            var ids = trustedAppIds.ToArray();

            // Records are read before the bulk delete so they can be returned. The read and the
            // delete are separate calls, so the list shows what existed at read time.
            var trustedApps = await QueryAsync(db => db.Where(a => ids.Contains(a.Id)).ToListAsync());

            await Execute(db => db.Where(a => ids.Contains(a.Id)).ExecuteDeleteAsync());

            return trustedApps;
        }
    }
}
