/*
 * Separates exclusions fixed at construction and read as arrays from on-access exclusions that
 * callers replace wholesale or extend one file at a time.
 */
using System.Collections.Generic;

namespace Calvelix.AntivirusLibrary.Exclusions
{
    public interface IHardcodedExclusions
    {
        string[] ScanExclusions { get; }
        
        string[] OnAccessExclusions { get; }
    }
    
    public interface IOnAccessExclusions
    {
        void SetFileExclusions(IEnumerable<string> excludedFilePaths);
        
        void AddFileExclusion(string excludedFilePath);
        
        void SetProcessExclusions(IEnumerable<string> excludedProcessPaths);
    }
}
