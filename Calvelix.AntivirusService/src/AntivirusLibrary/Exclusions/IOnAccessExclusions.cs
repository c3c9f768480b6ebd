/*
 * Passes excluded file and process paths to on-access scanning, with list setters for both and a
 * single-path adder for files only.
 */
using System.Collections.Generic;

namespace Calvelix.AntivirusLibrary.Exclusions
{
    public interface IOnAccessExclusions
    {
        void SetFileExclusions(IEnumerable<string> excludedFilePaths);

        void AddFileExclusion(string excludedFilePath);

        void SetProcessExclusions(IEnumerable<string> excludedProcessPaths);
    }
}
