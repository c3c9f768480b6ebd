/*
 * Async contract over web exclusions keyed by integer Id; add and remove return a WebExclusion,
 * and Exists tests a whole WebExclusion rather than an id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelleRen.Persistence.Contracts.Exclusions;

public interface IWebExclusionRepository
{
  Task<List<WebExclusion>> GetExclusions();

  Task<bool> Exists( WebExclusion exclusion );

  Task<WebExclusion> RemoveExclusion( int id );

  Task<WebExclusion> AddExclusion( WebExclusion exclusion );

  Task<int> GetCount();
}
