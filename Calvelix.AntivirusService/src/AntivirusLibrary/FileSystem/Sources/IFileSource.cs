/*
 * A scan input: a root plus the files and directories it yields.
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
