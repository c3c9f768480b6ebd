/*
 * Removes a threat by deleting its file at QuarantinePath directly through the file-system
 * service. A false return maps to UnknownError. The work is synchronous, so the result is wrapped
 * in a completed task to fit the async interface.
 */
using System.Threading.Tasks;
using Calvelix.AntivirusService.Contracts.Quarantine.Models;
using Calvelix.AntivirusService.Features.Quarantine.Resolvers.Models;
using Calvelix.Utilities.FileSystem;

namespace Calvelix.AntivirusService.Features.Quarantine.Resolvers.ResolveStrategies;

public class DeleteStrategyLegacy(IFileSystemService fileSystemService) : IResolveStrategy
{
    private readonly IFileSystemService _fileSystemService = fileSystemService;
    public ResolveType ResolveType => ResolveType.Remove;

    public Task<ResolveResult> ResolveThreat(Threat threat)
    {
        var wasSuccessful = _fileSystemService.TryDelete(threat.QuarantinePath!);
        var result = wasSuccessful ? ResolveResult.Success : ResolveResult.UnknownError; 
        return Task.FromResult(result);
    }
}
