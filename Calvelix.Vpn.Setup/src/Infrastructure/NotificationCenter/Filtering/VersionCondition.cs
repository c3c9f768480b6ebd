/*
 * Pairs a parsed version with the comparison delegate to apply to it; both are fixed in the
 * constructor and exposed read-only.
 */
using System;

namespace Calvelix.Infrastructure.NotificationCenter.Filtering
{
    public class VersionCondition
    {
        private readonly Version _version;
        private readonly Func<Version, Version, bool> _comparisonOperation;

        public VersionCondition(Version version, Func<Version, Version, bool> comparisonOperation)
        {
            _version = version;
            _comparisonOperation = comparisonOperation;
        }

        public Version Version => _version;

        /// <summary>
        /// The shown caller invokes this with the condition's version first and the current version
        /// second.
        /// </summary>
        public Func<Version, Version, bool> ComparisonOperation => _comparisonOperation;
    }
}
