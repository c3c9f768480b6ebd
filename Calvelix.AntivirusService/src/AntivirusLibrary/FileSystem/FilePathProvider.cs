/*
 * Lists the immediate subdirectories and files of a folder, without recursion.
 */
using System.Collections.Generic;
using System.IO;

namespace Calvelix.AntivirusLibrary.FileSystem
{
    public class FilePathProvider : IFilePathProvider
    {
        /// <summary>
        /// Despite the name, the whole array is read at once; entries are full paths under
        /// directoryPath.
        /// </summary>
        public IEnumerable<string> EnumerateDirectories(string directoryPath)
        {
            return Directory.GetDirectories(directoryPath);
        }

        public string[] GetFiles(string directoryPath)
        {
            return Directory.GetFiles(directoryPath);
        }
    }
}
