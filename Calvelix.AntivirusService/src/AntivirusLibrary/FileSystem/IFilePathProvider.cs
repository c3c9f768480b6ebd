/*
 * Lists a directory's subdirectories as a lazy sequence and its files as an eager array.
 */
using System.Collections.Generic;

namespace Calvelix.AntivirusLibrary.FileSystem
{
    public interface IFilePathProvider
    {
        IEnumerable<string> EnumerateDirectories(string directoryPath);

        string[] GetFiles(string directoryPath);
    }
}
