/*
 * Resolves a threat by deleting the file at its quarantine path through the file system service,
 * and reports Delete as its resolve type.
 */
using System.Threading.Tasks;
using Calvelix.AntivirusService.Contracts.Models;
using Calvelix.AntivirusService.Contracts.Models.Persistence;
using Calvelix.AntivirusService.Quarantine.Resolvers.Models;
using Calvelix.Utilities.FileSystem;

namespace Calvelix.AntivirusService.Quarantine.Resolvers.ResolveStrategies
{
    public class DeleteStrategy : IResolveStrategy
    {
        private readonly IFileSystemService _fileSystemService;

        public DeleteStrategy(IFileSystemService fileSystemService)
        {
            _fileSystemService = fileSystemService;
        }

        public ResolveType ResolveType => ResolveType.Delete;

        public Task<Models.ResolveResult> ResolveThreat(Threat threat)
        {
            // Task.FromResult satisfies the async strategy signature while the delete runs
            // synchronously on the caller's thread; a false TryDelete maps to UnknownError.
            return Task.FromResult(_fileSystemService.TryDelete(threat.QuarantinePath) ? Models.ResolveResult.Success : Models.ResolveResult.UnknownError);
        }
    }
}
