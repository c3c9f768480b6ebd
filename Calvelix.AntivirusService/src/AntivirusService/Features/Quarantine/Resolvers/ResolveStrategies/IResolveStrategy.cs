using System.Threading.Tasks;
using Calvelix.AntivirusService.Contracts.Quarantine.Models;
using Calvelix.AntivirusService.Features.Quarantine.Resolvers.Models;
using Calvelix.Utilities.FileSystem;

namespace Calvelix.AntivirusService.Features.Quarantine.Resolvers.ResolveStrategies;

/// <summary>
/// Contract of DeleteStrategyLegacy, as its callers use it.
/// </summary>
public interface IResolveStrategy
{
    ResolveType ResolveType { get; }
    Task<ResolveResult> ResolveThreat(Threat threat);
}
