/*
 * Pairs a version with the comparison that decides whether another version satisfies it;
 * VersionConditionParser builds it from text such as ">=2.1".
 */
using System;

namespace Calvelix.Infrastructure.NotificationCenter.Filtering
{
    public class VersionCondition
    {
        public VersionCondition(Version version, Func<Version, Version, bool> comparisonOperation)
        {
            Version = version;
            ComparisonOperation = comparisonOperation;
        }

        public Version Version { get; }
        public Func<Version, Version, bool> ComparisonOperation { get; }
    }
}
