/*
 * Routes each threat to one of two resolve strategies of the same resolve type. Threats that carry
 * a quarantine item id go to the main strategy, and all others go to the legacy one. The
 * constructor rejects a pair whose types differ, so ResolveType, which is taken from the main
 * strategy, describes both.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.AntivirusService.Features.Quarantine.Resolvers.Models;

namespace Calvelix.AntivirusService.Features.Quarantine.Resolvers.ResolveStrategies;

public class ComposedResolveStrategy: IResolveStrategy
{
    private readonly IResolveStrategy _mainResolveStrategy;
    private readonly IResolveStrategy _legacyResolveStrategy;
   
    public ComposedResolveStrategy(IResolveStrategy mainResolveStrategy, IResolveStrategy legacyResolveStrategy)
    {
        EnsureAllHasSameType(mainResolveStrategy, legacyResolveStrategy);
        
        _mainResolveStrategy = mainResolveStrategy;
        _legacyResolveStrategy = legacyResolveStrategy;
    }
    
    public Contracts.Quarantine.Models.ResolveType ResolveType => _mainResolveStrategy.ResolveType; 
    
    public Task<ResolveResult> ResolveThreat(Contracts.Quarantine.Models.Threat threat)
    {
        // Main strategies dereference QuarantineItemId with the null-forgiving operator, so they
        // must only receive threats where it is set.
        if (threat.QuarantineItemId != null)
        {
            return _mainResolveStrategy.ResolveThreat(threat);    
        }
        
        return _legacyResolveStrategy.ResolveThreat(threat);
    }
    
    private static void EnsureAllHasSameType(params IResolveStrategy[] strategies)
    {
        var totalDistinctTypes = strategies
            .Select(s => s.ResolveType)
            .Distinct()
            .Count();

        // Two strategies of the same type give one distinct value. Mixing Remove and Restore gives
        // two, which throws.
        if (totalDistinctTypes != 1)
        {
            throw new ArgumentException("All resolve strategies should be of same type");
        }
    }

}
