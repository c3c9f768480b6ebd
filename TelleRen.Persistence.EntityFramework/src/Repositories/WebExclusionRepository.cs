/*
 * Keeps web exclusions matched by Url and Type, with existence checks, listing, counting, adding
 * and removal by id, all through the RepositoryBase query and command helpers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TelleRen.Persistence.Contracts.Exclusions;
using TelleRen.Persistence.Contracts.Options;

namespace TelleRen.Persistence.EntityFramework.Repositories
{
    public class WebExclusionRepository : RepositoryBase<WebExclusion>, IWebExclusionRepository
    {
        public WebExclusionRepository(PersistenceOptions options) : base(options)
        {
        }

        public async Task<bool> Exists(WebExclusion exclusion)
        {
            // Requires an exact match on both Url and Type, so the same Url with a different Type
            // counts as absent.
            return await QueryAsync(s => s.AnyAsync(t => t.Url == exclusion.Url && t.Type == exclusion.Type));
        }

        public async Task<List<WebExclusion>> GetExclusions()
        {
            return await QueryAsync(c => c.ToListAsync());
        }

        public async Task<WebExclusion?> RemoveExclusion(int id)
        {
            return await Execute(async db =>
            {
                // Read untracked before ExecuteDeleteAsync, which deletes in the database
                // directly. Yields null when no row has this id.
                var exclusion = await db.AsNoTracking().Where(s => s.Id == id).FirstOrDefaultAsync();

                await db.Where(s => s.Id == id).ExecuteDeleteAsync();

                return exclusion;
            });
        }

        public async Task<WebExclusion> AddExclusion(WebExclusion exclusion)
        {
            // Returns the entity instance that AddAsync began tracking.
            return await Execute(async db => (await db.AddAsync(exclusion)).Entity);
        }

        public async Task<int> GetCount()
        {
            return await QueryAsync(db => db.CountAsync());
        }
    }
}
