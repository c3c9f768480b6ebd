/*
 * Quarantines a threat file by moving it into the configured quarantine directory under a freshly
 * generated random name ending in ".vir", and returns the new full path. Quarantine ensures the
 * directory exists, builds the path and then moves the file, so the move never targets a missing
 * directory. Move failures are logged and rethrown unchanged.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using NLog;
using Calvelix.Utilities.FileSystem;

namespace Calvelix.AntivirusService.Quarantine.CustomQuarantine.Strategies
{
    public class MoveToQuarantineDirectoryStrategy : IQuarantineStrategy
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly IFileSystemService _fileSystemService;
        private readonly string _quarantineDir;

        public MoveToQuarantineDirectoryStrategy(IFileSystemService fileSystemService, string quarantineDir)
        {
            _fileSystemService = fileSystemService;
            _quarantineDir = quarantineDir;
        }

        public Task<string> Quarantine(string threatPath)
        {
            CreateOrEnsureDirectoryExists();
            string quarantinePath = BuildQuarantinePath();
            MoveToQuarantine(threatPath, quarantinePath);

            // All the work is synchronous, so the path is wrapped in an already completed task.
            return Task.FromResult(quarantinePath);
        }

        private string BuildQuarantinePath()
        {
            // The original file name is dropped: a random name such as "x1y2z3ab.cd4" becomes
            // "x1y2z3ab.cd4.vir" inside the quarantine directory.
            return Path.Combine(_quarantineDir, Path.GetRandomFileName() + ".vir");
        }

        private void CreateOrEnsureDirectoryExists()
        {
            _fileSystemService.EnsureDirectoryExists(_quarantineDir);
        }

        private void MoveToQuarantine(string threatPath, string quarantinePath)
        {
            try
            {
                Logger.Info("Moving " + threatPath + " to " + quarantinePath);
                _fileSystemService.Move(threatPath, quarantinePath);
            }
            catch (Exception e)
            {
                Logger.Error(e, "Error moving " + threatPath + " to " + quarantinePath);
                throw;
            }
        }
    }
}
