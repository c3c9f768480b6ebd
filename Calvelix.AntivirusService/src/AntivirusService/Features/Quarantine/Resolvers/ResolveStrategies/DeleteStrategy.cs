/*
 * Removes a threat through the quarantiner by its quarantine item id and maps a false return to
 * UnknownError. When it is reached through ComposedResolveStrategy, the id is non-null.
 */
using System.Threading.Tasks;
using Calvelix.AntivirusService.Contracts.Quarantine.Models;
using Calvelix.AntivirusService.Features.Quarantine.Resolvers.Models;
using TelleRen.Core.Contracts.Quarantine;

namespace Calvelix.AntivirusService.Features.Quarantine.Resolvers.ResolveStrategies;

public class DeleteStrategy(IQuarantiner quarantiner) : IResolveStrategy
{
    private readonly IQuarantiner _quarantiner = quarantiner;
    public ResolveType ResolveType => ResolveType.Remove;

    public async Task<ResolveResult> ResolveThreat(Threat threat)
    {
        var wasSuccessful = await _quarantiner.TryRemove(threat.QuarantineItemId!);
        return wasSuccessful ? ResolveResult.Success : ResolveResult.UnknownError;  
    }
}
