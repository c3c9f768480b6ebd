/*
 * Stores scan exclusions: read the full list, replace it, or add or update a single exclusion with
 * a bool outcome.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Calvelix.AntivirusService.Contracts.Models.Persistence;

namespace TelleRen.Persistence.Repositories
{
    public interface IScanExclusionRepository
    {
        Task<List<Exclusion>> GetExclusions();

        Task SetExclusions(IEnumerable<Exclusion> exclusions);

        Task<bool> AddOrUpdateExclusion(Exclusion exclusion);
    }
}
