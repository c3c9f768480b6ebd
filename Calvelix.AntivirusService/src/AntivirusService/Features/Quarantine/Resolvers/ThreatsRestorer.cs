/*
 * Restores quarantined threats by building a composed restore strategy for each call and passing
 * it to the base-class pipeline. Marked threats return to their original paths, while
 * RestoreThreatToDirectory puts one threat into the given directory. Threats with a quarantine
 * item id are restored through the quarantiner, and the rest are moved directly on disk.
 */
using System.Threading.Tasks;
using MediatR;
using Calvelix.AntivirusService.Features.Quarantine.Resolvers.ResolveStrategies;
using TelleRen.Core.Contracts.Quarantine;
using TelleRen.Persistence.Contracts.Quarantine;
using Calvelix.Messaging;
using Calvelix.Utilities.FileSystem;

namespace Calvelix.AntivirusService.Features.Quarantine.Resolvers;

public class ThreatsRestorer : ThreatsResolverBase, IThreatsRestorer
{
    private readonly IQuarantiner _quarantiner;
    private readonly IFileSystemService _fileSystemService;
    private readonly ISender _requestSender;
    public ThreatsRestorer(
        IEventAggregator eventAggregator,
        IThreatRepository threatRepository,
        IQuarantiner quarantiner,
        IFileSystemService fileSystemService,
        ISender requestSender) : base(eventAggregator, threatRepository)
    {
        _quarantiner = quarantiner;
        _fileSystemService = fileSystemService;
        _requestSender = requestSender;
    }

    public Task ResolveMarkedThreats()
    {
        // No directory is passed, so each threat is restored to the path where it was found.
        var strategy = CreateRestoreStrategy();
        return ResolveMarkedThreats(strategy);
    }

    public async Task RestoreThreatToDirectory(int threatId, string directory)
    {
        var strategy = CreateRestoreStrategy(directory);
        await ResolveThreat(strategy, threatId);
    }
    
    /// <summary>
    /// Builds a new strategy for each call, so a directory given to one call never affects another.
    /// </summary>
    private IResolveStrategy CreateRestoreStrategy(string? directory = null)
    {
        var modernStrategy = new RestoreStrategy(_quarantiner, _fileSystemService, _requestSender, directory);
        var legacyStrategy = new RestoreStrategyLegacy(_fileSystemService, _requestSender, directory);
        
        // Both parts report ResolveType.Restore, so the composed strategy's type check passes.
        return new ComposedResolveStrategy(modernStrategy, legacyStrategy);
    }
}
