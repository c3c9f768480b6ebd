/*
 * Substring test with a chosen comparison; a null source yields false because the lifted nullable
 * comparison fails.
 */
using System;

namespace Calvelix.AntivirusLibrary.FileSystem
{
    public static class PathOperations
    {
        public static bool Contains(this string source, string checkAgainst, StringComparison comparisonCondition)
        {
            return source?.IndexOf(checkAgainst, comparisonCondition) >= 0;
        }
    }
}
