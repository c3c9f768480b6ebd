/*
 * Async contract over scan exclusions: bulk add returns an array, single add-or-update reports a
 * bool, and removal is keyed by a path string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelleRen.Persistence.Contracts.Exclusions;

public interface IScanExclusionRepository
{
  Task<List<Exclusion>> GetExclusions();

  Task<Exclusion[]> AddExclusions( Exclusion[] exclusions );

  Task RemoveExclusion( string path );

  Task<bool> AddOrUpdateExclusion( Exclusion exclusion );

  Task<int> GetCount();
}
