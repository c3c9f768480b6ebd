/*
 * Moves a quarantined file back to its original path, or into an optional restore directory. It
 * first checks that the target directory exists, then picks a unique name if a file already exists
 * there. It records a scan exclusion for the final path before the move is made. Any IOException
 * along the way becomes UnknownError.
 */
using System.IO;
using System.Threading.Tasks;
using TelleRen.Persistence.Repositories;
using Calvelix.AntivirusLibrary.Exclusions;
using Calvelix.AntivirusService.Contracts.Models;
using Calvelix.AntivirusService.Contracts.Models.Persistence;
using Calvelix.AntivirusService.Quarantine.Resolvers.Models;
using Calvelix.Utilities.FileSystem;

namespace Calvelix.AntivirusService.Quarantine.Resolvers.ResolveStrategies
{
    public class RestoreStrategy : IResolveStrategy
    {
        private readonly IFileSystemService       _fileSystemService;
        private readonly IScanExclusionRepository _scanExclusionRepository;
        private readonly IOnAccessExclusions      _onAccessExclusions;
        private readonly string                   _restoreDirectory;
        
        public RestoreStrategy(IFileSystemService fileSystemService, IScanExclusionRepository scanExclusionRepository, IOnAccessExclusions onAccessExclusions, string restoreDirectory = null)
        {
            _fileSystemService = fileSystemService;
            _scanExclusionRepository = scanExclusionRepository;
            _onAccessExclusions = onAccessExclusions;
            _restoreDirectory = restoreDirectory;
        }

        public ResolveType ResolveType => ResolveType.Restore;

        public async Task<Models.ResolveResult> ResolveThreat(Threat threat)
        {
            try
            {
                // With _restoreDirectory set to D:\restored and a threat path of C:\x\a.exe, the
                // target is D:\restored\a.exe; a null or whitespace directory keeps C:\x\a.exe.
                var restorePath = GetRestorePath(threat.Path);
                // A missing target directory returns MissingDirectory before any exclusion is
                // written or any file is moved.
                if (!CheckIfDirectoryExists(restorePath))
                    return Models.ResolveResult.MissingDirectory;

                // The exclusion is added for the adjusted path, so a renamed target is the one
                // that gets excluded. It is added before TryMove and is not removed if the move
                // fails.
                restorePath = AdjustFilePathForCollision(restorePath);
                await AddFileToExclusionsIfPreviouslyNotResolved(restorePath);
                
                if (!_fileSystemService.TryMove(threat.QuarantinePath, restorePath))
                    return Models.ResolveResult.UnknownError;
                return Models.ResolveResult.Success;
            }
            catch (IOException)
            {
                return Models.ResolveResult.UnknownError;
            }
        }

        private string GetRestorePath(string originalPath)
        {
            if (!string.IsNullOrWhiteSpace(_restoreDirectory))
                return Path.Combine(_restoreDirectory, Path.GetFileName(originalPath));
            return originalPath;
        }

        /// <summary>
        /// The on-access exclusion is added only when the repository call returns true.
        /// </summary>
        private async Task AddFileToExclusionsIfPreviouslyNotResolved(string path)
        {
            if(await _scanExclusionRepository.AddOrUpdateExclusion(new Exclusion { FileName = Path.GetFileName(path), FilePath = path }))
                _onAccessExclusions.AddFileExclusion(path);
        }

        private bool CheckIfDirectoryExists(string filePath)
        {
            // For C:\x\a.exe the directory checked is C:\x.
            var dir = Path.GetDirectoryName(filePath);
            return _fileSystemService.DirectoryExists(dir);
        }

        /// <summary>
        /// The path is replaced only when a file already exists there. The form of the new name is
        /// decided by GetUniqueFilePath.
        /// </summary>
        private string AdjustFilePathForCollision(string filePath)
        {
            if (!_fileSystemService.FileExists(filePath))
                return filePath;

            return _fileSystemService.GetUniqueFilePath(filePath);
        }
    }
}
