/*
 * Resolves a threat by asking the quarantiner to remove its quarantined item by id, and reports
 * Delete as its resolve type.
 */
using System.Threading.Tasks;
using TelleRen.Core.Contracts.Quarantine;
using Calvelix.AntivirusService.Contracts.Models;
using Calvelix.AntivirusService.Contracts.Models.Persistence;
using Calvelix.AntivirusService.Quarantine.Resolvers.Models;

namespace Calvelix.AntivirusService.Quarantine.Resolvers.ResolveStrategies
{
    public class DeleteEppStrategy : IResolveStrategy
    {
        private readonly IQuarantiner _quarantiner;

        public DeleteEppStrategy(IQuarantiner quarantiner)
        {
            _quarantiner = quarantiner;
        }

        public ResolveType ResolveType => ResolveType.Delete;

        public async Task<Models.ResolveResult> ResolveThreat(Threat threat)
        {
            // Only QuarantineItemId is used, and the threat's paths are not touched; a false
            // result from TryRemove becomes UnknownError, never MissingDirectory.
            return await _quarantiner.TryRemove(threat.QuarantineItemId) ? Models.ResolveResult.Success : Models.ResolveResult.UnknownError;
        }
    }
}
