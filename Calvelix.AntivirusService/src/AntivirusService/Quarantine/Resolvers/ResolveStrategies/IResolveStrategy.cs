/*
 * One way of resolving a threat: ResolveType tells strategies apart so a caller can pick one, and
 * ResolveThreat returns the outcome asynchronously.
 */
using System.Threading.Tasks;

using Calvelix.AntivirusService.Contracts.Models;
using Calvelix.AntivirusService.Contracts.Models.Persistence;
using Calvelix.AntivirusService.Quarantine.Resolvers.Models;

namespace Calvelix.AntivirusService.Quarantine.Resolvers.ResolveStrategies
{
    public interface IResolveStrategy
    {
        ResolveType ResolveType { get; }

        Task<ResolveResult> ResolveThreat(Threat threat);
    }
}
