/*
 * Adds or strips a trailing platform separator; "C:\a\\" becomes "C:\a\" or "C:\a", and null
 * passes through.
 */
using System.IO;
using static System.IO.Path;

namespace Calvelix.Utilities.FileSystem
{
    public static class DirectoryPathExtensions
    {
        public static string? EnsureEndsWithDirectorySeparator(this string? path)
        {
            return path == null ? null : $"{path.TrimEnd(DirectorySeparatorChar)}{DirectorySeparatorChar}";
        }

        public static string? EnsureEndsWithoutDirectorySeparator(this string? path)
        {
            return path?.TrimEnd(DirectorySeparatorChar);
        }
    }
}
