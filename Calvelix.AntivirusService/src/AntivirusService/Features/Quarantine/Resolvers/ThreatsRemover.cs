/*
 * Deletes threats by passing one fixed delete strategy to the base resolver's shared routines,
 * either for threats that are marked or for threats found before a given time. The strategy is
 * built once for each instance.
 */
using Calvelix.AntivirusService.Features.Quarantine.Resolvers.ResolveStrategies;
using TelleRen.Core.Contracts.Quarantine;
using TelleRen.Persistence.Contracts.Quarantine;
using Calvelix.Utilities.FileSystem;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Quarantine.Resolvers;

public class ThreatsRemover : ThreatsResolverBase, IThreatsRemover
{
    private readonly IResolveStrategy _deleteStrategy;

    public ThreatsRemover(IEventAggregator eventAggregator, IThreatRepository threatRepository, IQuarantiner quarantiner, IFileSystemService fileSystemService) :
        base(eventAggregator, threatRepository)
    {
        // Combines a quarantiner-based delete and a file-system-based delete into the single
        // strategy that both public methods pass on.
        _deleteStrategy = new ComposedResolveStrategy(
            new DeleteStrategy(quarantiner),
            new DeleteStrategyLegacy(fileSystemService)
        );
    }

    public async Task ResolveMarkedThreats()
    {
        await ResolveMarkedThreats(_deleteStrategy);
    }

    public async Task ResolveThreatsFoundEarlierThan(DateTime timeRemoveFoundBefore)
    {
        await ResolveThreatsFoundEarlierThan(_deleteStrategy, timeRemoveFoundBefore);
    }
}
