using System.Collections.Generic;
using Dalrotia.SavapiNET;

namespace Calvelix.AntivirusLibrary.Exclusions
{
    /// <summary>
    /// Dalrotia include only this type of in-file exclusions.
    /// No market standard directives or file specific excludes.
    ///
    /// It needs to include backslash at the end of the directory.
    /// Otherwise exclusion won't be accounted properly.
    ///
    /// How they are expected to look:
    /// -|path/to/any/file.txt|*.exe|folder\subfolders\
    /// </summary>
    public class OnAccessExclusions : IOnAccessExclusions
    {
        /// <summary>
        /// Mirrors the string last sent to the engine, so AddFileExclusion can rebuild the full
        /// list, e.g. "a|b" plus "c" becomes "a|b|c".
        /// </summary>
        private string _fileExclusions = string.Empty;
        
        public void SetFileExclusions(IEnumerable<string> excludedFilePaths)
        {
            var fileExclusions = Join(excludedFilePaths);
            SetFileExclusions(fileExclusions);
        }
        
        public void AddFileExclusion(string excludedFilePath)
        {
            var fileExclusions = Join(_fileExclusions, excludedFilePath);
            SetFileExclusions(fileExclusions);
        }

        public void SetProcessExclusions(IEnumerable<string> excludedProcessPaths)
        {
            // Process exclusions are not cached here, so each call replaces the engine's whole
            // list.
            Savapi.onAccess.ExceptedProcesses = Join(excludedProcessPaths);
        }

        private void SetFileExclusions(string exclusions)
        {
            _fileExclusions = exclusions;
            // The cache and the engine property are always set together so they cannot diverge.
            Savapi.onAccess.ExceptedFiles = exclusions;
        }
        
        private static string Join(params string[] exclusions)
        {
            return Join((IEnumerable<string>)exclusions);
        }

        private static string Join(IEnumerable<string> exclusions)
        {
            return string.Join("|", exclusions);
        }
    }
}
