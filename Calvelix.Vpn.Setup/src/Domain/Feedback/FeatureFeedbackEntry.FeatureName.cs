/*
 * Pairs a feature name with the time it was last notified; both values stay settable after
 * construction.
 */
using System;

namespace Calvelix.Domain.Feedback
{
    public partial class FeatureFeedbackEntry
    {
        public FeatureFeedbackEntry(string featureName, DateTime lastTimeNotified)
        {
            FeatureName = featureName;
            LastTimeNotified = lastTimeNotified;
        }

        public string FeatureName { get; set; }

        public DateTime LastTimeNotified { get; set; }
    }
}
