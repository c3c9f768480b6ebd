/*
 * Restores a threat through the quarantiner, either to its original path or into a chosen
 * directory, and then adds the restored file as a scan exclusion. The target path is chosen first
 * and replaced with a unique one if a file already occupies it. If the target's folder is absent,
 * the quarantiner is never called. The exclusion is added only after a successful restore, so a
 * failed restore leaves no exclusion behind.
 */
using System.IO;
using System.Threading.Tasks;
using MediatR;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.AntivirusService.Contracts.Quarantine.Models;
using Calvelix.AntivirusService.Features.Exclusions.Commands;
using Calvelix.AntivirusService.Features.Quarantine.Resolvers.Models;
using TelleRen.Core.Contracts.Quarantine;
using Calvelix.Utilities.FileSystem;

namespace Calvelix.AntivirusService.Features.Quarantine.Resolvers.ResolveStrategies;

public class RestoreStrategy(
    IQuarantiner quarantiner,
    IFileSystemService fileSystemService,
    ISender requestSender,
    string? restoreDirectory = null) : IResolveStrategy
{
    private readonly IFileSystemService _fileSystemService = fileSystemService;
    private readonly ISender _requestSender = requestSender;
    private readonly IQuarantiner _quarantiner = quarantiner;
    private readonly string? _restoreDirectory = restoreDirectory;

    public ResolveType ResolveType => ResolveType.Restore;

    public async Task<ResolveResult> ResolveThreat(Threat threat)
    {
        var restoreTo = GetRestorePath(threat.Path);
        // Because this check runs before TryRestore, a missing folder is reported as
        // MissingDirectory rather than as UnknownError.
        if (DirectoryExists(restoreTo) is false)
        {
            return ResolveResult.MissingDirectory;
        }

        var restoreResult = await _quarantiner.TryRestore(threat.QuarantineItemId!, restoreTo);
        if (restoreResult is false)
        {
            return ResolveResult.UnknownError;
        }
        
        // Uses the final, possibly renamed path, so the exclusion names the file that was actually
        // written.
        await AddExclusion(restoreTo);
        return ResolveResult.Success;
    }

    private async Task AddExclusion(string path)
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
    
    private string GetRestorePath(string originalThreatPath)
    {
        // A blank or whitespace directory counts as none. Otherwise only the file name is kept:
        // C:\Temp\x.dll with directory D:\Restore becomes D:\Restore\x.dll.
        var restoreTo = string.IsNullOrWhiteSpace(_restoreDirectory)
            ? originalThreatPath
            : Path.Combine(_restoreDirectory, Path.GetFileName(originalThreatPath));

        return EnsureRestorePathIsUnique(restoreTo);
    }
    
    private string EnsureRestorePathIsUnique(string originalThreatPath)
    {
        // A target already taken by a file is swapped for the alternative path that
        // GetUniqueFilePath returns.
        if (_fileSystemService.FileExists(originalThreatPath) is false)
        {
            return originalThreatPath;
        }

        return _fileSystemService.GetUniqueFilePath(originalThreatPath);
    }
}
