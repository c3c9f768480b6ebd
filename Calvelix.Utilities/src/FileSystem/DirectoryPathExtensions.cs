/*
 * Normalizes the trailing directory separator of a path and passes null through unchanged.
 */
using System.IO;

namespace Calvelix.Utilities.FileSystem;

public static class DirectoryPathExtensions
{
    public static string? EnsureEndsWithDirectorySeparator(this string? path)
    {
        if (path == null)
            return null;

        // Every trailing separator is trimmed before one is appended, so a path ending in several
        // ends in exactly one, and an empty string becomes just the separator.
        return $"{path.TrimEnd(Path.DirectorySeparatorChar)}{Path.DirectorySeparatorChar}";
    }

    public static string? EnsureEndsWithoutDirectorySeparator(this string? path)
    {
        return path?.TrimEnd(Path.DirectorySeparatorChar);
    }
}
