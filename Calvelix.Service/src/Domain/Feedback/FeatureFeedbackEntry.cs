/*
 * Immutable record that pairs a name with the time it was last notified. Both values are stored
 * without checks in the constructor and exposed through read-only properties.
 */
using System;

namespace Calvelix.Domain.Feedback
{
    public class FeatureFeedbackEntry
    {
        private readonly string name;
        private readonly DateTime lastTimeNotified;

        public FeatureFeedbackEntry(string name, DateTime lastTimeNotified)
        {
            this.name = name;
            this.lastTimeNotified = lastTimeNotified;
        }

        #region Properties

        public string Name => name;

        public DateTime LastTimeNotified => lastTimeNotified;

        #endregion Properties
    }
}
