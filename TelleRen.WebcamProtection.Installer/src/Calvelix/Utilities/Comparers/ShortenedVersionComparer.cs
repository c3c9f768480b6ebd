/*
 * Orders versions by comparing what ToShortenedVersion returns for each of them, using CompareTo.
 */
using System;
using System.Collections.Generic;

namespace Calvelix.Utilities.Comparers
{
    public class ShortenedVersionComparer : IComparer<Version>
    {
        public int Compare(Version? x, Version? y)
        {
            var shortenedVersionX = x.ToShortenedVersion();
            var shortenedVersionY = y.ToShortenedVersion();

            return shortenedVersionX.CompareTo(shortenedVersionY);
        }
    }
}
