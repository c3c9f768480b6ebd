/*
 * Restores a threat that has no quarantine item id by moving its file from QuarantinePath to the
 * original path or into a chosen directory. Unlike RestoreStrategy, the unique-name step runs
 * after the folder check. The scan exclusion is also added before the move, so it stays in place
 * even if the move then fails.
 */
using System.IO;
using System.Threading.Tasks;
using MediatR;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.AntivirusService.Contracts.Quarantine.Models;
using Calvelix.AntivirusService.Features.Exclusions.Commands;
using Calvelix.AntivirusService.Features.Quarantine.Resolvers.Models;
using Calvelix.Utilities.FileSystem;

namespace Calvelix.AntivirusService.Features.Quarantine.Resolvers.ResolveStrategies;

public class RestoreStrategyLegacy(
    IFileSystemService fileSystemService,
    ISender requestSender,
    string? restoreDirectory = null) : IResolveStrategy
{
    private readonly IFileSystemService _fileSystemService = fileSystemService;
    private readonly ISender _requestSender = requestSender;
    private readonly string? _restoreDirectory = restoreDirectory;

    public ResolveType ResolveType => ResolveType.Restore;

    public async Task<ResolveResult> ResolveThreat(Threat threat)
    {
        var restoreTo = GetRestorePath(threat.Path);
        if (DirectoryExists(restoreTo) is false)
        {
            return ResolveResult.MissingDirectory;
        }

        // Applied after the folder check, so a missing folder returns MissingDirectory without
        // probing for existing files.
        restoreTo = EnsureRestorePathIsUnique(restoreTo);
        // The exclusion uses the final, possibly renamed target and is in place before the file
        // arrives there.
        await ExcludeThreat(restoreTo);
        var restoreResult = _fileSystemService.TryMove(threat.QuarantinePath, restoreTo);

        return restoreResult ? ResolveResult.Success : ResolveResult.UnknownError;
    }
    
    private string GetRestorePath(string originalThreatPath)
    {
        // A blank or whitespace directory counts as none. Otherwise the original file name is kept
        // inside the given directory.
        if (string.IsNullOrWhiteSpace(_restoreDirectory) is false)
        {
            return Path.Combine(_restoreDirectory, Path.GetFileName(originalThreatPath));
        }
        
        return originalThreatPath;
    }
    
    private async Task ExcludeThreat(string path)
    {
        var exclusion = new ScanExclusion()
        {
            FileName = Path.GetFileName(path),
            FilePath = path
        };
        
        await _requestSender.Send(new AddScanExclusionsCommand() { ExclusionsToAdd = [exclusion] });
    }
    
    private bool DirectoryExists(string restorePath)
    {
        var directory = Path.GetDirectoryName(restorePath);
        return _fileSystemService.DirectoryExists(directory);
    }
    
    private string EnsureRestorePathIsUnique(string originalThreatPath)
    {
        if (_fileSystemService.FileExists(originalThreatPath) is false)
        {
            return originalThreatPath;
        }

        return _fileSystemService.GetUniqueFilePath(originalThreatPath);
    }
}
