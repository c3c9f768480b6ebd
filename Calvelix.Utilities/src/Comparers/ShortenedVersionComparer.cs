/*
 * Orders versions by comparing their ToShortenedVersion forms, so versions with matching shortened
 * forms compare as equal.
 */
using System;
using System.Collections.Generic;

namespace Calvelix.Utilities.Comparers
{
    public class ShortenedVersionComparer : IComparer<Version>
    {
        public int Compare(Version x, Version y)
        {
            var xShortened = x.ToShortenedVersion();
            var yShortened = y.ToShortenedVersion();
            return xShortened.CompareTo(yShortened);
        }
    }
}
