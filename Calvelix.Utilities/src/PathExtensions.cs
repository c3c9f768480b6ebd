/*
 * Creates a directory on demand and returns its path for chaining, and tests whether a path is a
 * directory.
 */
using System.IO;

namespace Calvelix.Utilities;

public static class PathExtensions
{
    public static string EnsureDirectoryExists(this string directory)
    {
        if(!Directory.Exists(directory))
            Directory.CreateDirectory(directory);

        return directory;
    }

    public static bool IsDirectory(string path)
    {
        try
        {
            // Only FileNotFoundException is caught, so a missing parent directory still throws
            // DirectoryNotFoundException.
            return File.GetAttributes(path).HasFlag(FileAttributes.Directory);
        }
        catch (FileNotFoundException)
        {
            return false;
        }
    }
}
