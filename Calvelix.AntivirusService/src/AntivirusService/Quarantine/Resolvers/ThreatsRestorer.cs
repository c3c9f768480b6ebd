/*
 * Builds a RestoreStrategy for each request and hands it to the ThreatsResolverBase methods. The
 * event aggregator and threat repository go to the base class, and the other dependencies are
 * passed into each strategy. ResolveMarkedThreats restores to original paths, and
 * RestoreThreatToDirectory restores one threat by id into a given directory.
 */
using System.Threading.Tasks;
using TelleRen.Persistence.Repositories;
using Calvelix.AntivirusLibrary.Exclusions;
using Calvelix.AntivirusService.Quarantine.Resolvers.ResolveStrategies;
using Calvelix.Messaging;
using Calvelix.Utilities.FileSystem;

namespace Calvelix.AntivirusService.Quarantine.Resolvers
{
    public class ThreatsRestorer : ThreatsResolverBase, IThreatsRestorer
    {
        private readonly IScanExclusionRepository _scanExclusionRepository;
        private readonly IFileSystemService       _fileSystemService;
        private readonly IOnAccessExclusions      _onAccessExclusions;

        public ThreatsRestorer(IScanExclusionRepository scanExclusionRepository, IThreatRepository threatRepository,
            IFileSystemService fileSystemService, IOnAccessExclusions onAccessExclusions, IEventAggregator eventAggregator)
            : base(eventAggregator, threatRepository)
        {
            _scanExclusionRepository = scanExclusionRepository;
            _fileSystemService = fileSystemService;
            _onAccessExclusions = onAccessExclusions;
        }

        public Task ResolveMarkedThreats()
        {
            // No directory is passed, so each file is restored to its original path.
            var restoreStrategy = new RestoreStrategy(_fileSystemService, _scanExclusionRepository, _onAccessExclusions);
            return ResolveMarkedThreats(restoreStrategy);
        }

        public async Task RestoreThreatToDirectory(int threatId, string directory)
        {
            // A fresh strategy carries this call's directory. A null or whitespace directory falls
            // back to the original path, through GetRestorePath.
            var restoreStrategy = new RestoreStrategy(_fileSystemService, _scanExclusionRepository, _onAccessExclusions, directory);
            await ResolveThreat(restoreStrategy, threatId);
        }
    }
}
