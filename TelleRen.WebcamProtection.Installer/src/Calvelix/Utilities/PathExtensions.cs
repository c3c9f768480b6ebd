/*
 * File-system helpers that create a directory on demand and test whether a path names a directory.
 */
using System.IO;

namespace Calvelix.Utilities
{
    public static class PathExtensions
    {
        public static string EnsureDirectoryExists(this string directory)
        {
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // Returning the input lets a caller create and use the path in one expression.
            return directory;
        }

        public static bool IsDirectory(string path)
        {
            try
            {
                FileAttributes attr = File.GetAttributes(path);
                // Masking keeps only the Directory flag, so other attributes such as ReadOnly do
                // not affect the result.
                return (attr & FileAttributes.Directory) == FileAttributes.Directory;
            }
            catch (FileNotFoundException)
            {
                return false;
            }
        }
    }
}
