/*
 * Source of files and directories to scan, enumerated as sequences under a Root path.
 */
using System.Collections.Generic;

namespace Calvelix.AntivirusLibrary.FileSystem.Sources
{
    public partial interface IFileSource
    {
        string Root { get; }

        IEnumerable<string> EnumerateFiles();

        IEnumerable<string> EnumerateDirectories();
    }
}
