/*
 * Quarantines a threat file by renaming it to its own name plus ".vir" and returns the path that
 * the file-system service's Rename reports. Quarantine builds the new name and then renames the
 * file. Rename errors are logged and rethrown, so the caller sees the original exception, and the
 * result is wrapped in a completed task.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using NLog;
using Calvelix.Utilities.FileSystem;

namespace Calvelix.AntivirusService.Quarantine.CustomQuarantine.Strategies
{
    public class RenameFileQuarantineStrategy : IQuarantineStrategy
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly IFileSystemService _fileSystemService;

        public RenameFileQuarantineStrategy(IFileSystemService fileSystemService)
        {
            _fileSystemService = fileSystemService;
        }

        public Task<string> Quarantine(string threatPath)
        {
            string quarantinePath = BuildQuarantinePathFromThreatPath(threatPath);
            return Task.FromResult(RenameToQuarantine(threatPath, quarantinePath));
        }

        private static string BuildQuarantinePathFromThreatPath(string threatPath)
        {
            // Only the file name is kept, so "C:\scan\a.exe" gives "a.exe.vir", and the new name
            // carries no directory part.
            return Path.GetFileName(threatPath) + ".vir";
        }

        private string RenameToQuarantine(string threatPath, string quarantinePath)
        {
            try
            {
                Logger.Info("Renaming " + threatPath + " to " + quarantinePath);
                return _fileSystemService.Rename(threatPath, quarantinePath);
            }
            catch (Exception e)
            {
                Logger.Error(e, "Error renaming " + threatPath + " to " + quarantinePath);
                throw;
            }
        }
    }
}
