/*
 * Resolves a threat by asking the quarantiner to restore its item by id, then writing the threat's
 * original path into the scan exclusion repository. A failed restore returns UnknownError and
 * writes no exclusion.
 */
using System.IO;
using System.Threading.Tasks;
using TelleRen.Core.Contracts.Quarantine;
using TelleRen.Persistence.Repositories;
using Calvelix.AntivirusService.Contracts.Models;
using Calvelix.AntivirusService.Contracts.Models.Persistence;
using Calvelix.AntivirusService.Quarantine.Resolvers.Models;

namespace Calvelix.AntivirusService.Quarantine.Resolvers.ResolveStrategies
{
    public class RestoreEppStrategy : IResolveStrategy
    {
        private readonly IScanExclusionRepository _scanExclusionRepository;
        private readonly IQuarantiner _quarantiner;
        private readonly string _restoreDirectory;

        public RestoreEppStrategy(IQuarantiner quarantiner, IScanExclusionRepository scanExclusionRepository, string restoreDirectory = null)
        {
            _quarantiner = quarantiner;
            _scanExclusionRepository = scanExclusionRepository;
            _restoreDirectory = restoreDirectory;
        }

        public ResolveType ResolveType => ResolveType.Restore;

        public async Task<Models.ResolveResult> ResolveThreat(Threat threat)
        {
            // The exclusion is written only after the restore reports success, so a failed restore
            // leaves the exclusions unchanged.
            if (!await _quarantiner.TryRestore(threat.QuarantineItemId))
                return Models.ResolveResult.UnknownError;
            // Only the item id goes to TryRestore, so the file returns to its original path,
            // which is the path stored in the exclusion.
            var path = threat.Path;
            // Path.GetFileName keeps the last path segment, so C:\data\a.exe gives the file name
            // a.exe. Success is returned whatever AddOrUpdateExclusion reports.
            await _scanExclusionRepository.AddOrUpdateExclusion(new Exclusion { FileName = Path.GetFileName(path), FilePath = path });
            return Models.ResolveResult.Success;
        }

        private string GetRestorePath(string originalPath)
        {
            if (!string.IsNullOrWhiteSpace(_restoreDirectory))
                return Path.Combine(_restoreDirectory, Path.GetFileName(originalPath));
            return originalPath;
        }
    }
}
