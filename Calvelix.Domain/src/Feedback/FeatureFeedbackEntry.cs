/*
 * Immutable record pairing a name with the time it was last notified; both values are fixed in the
 * constructor and exposed read-only.
 */
using System;

namespace Calvelix.Domain.Feedback
{
    public class FeatureFeedbackEntry
    {
        private readonly string _Name;
        private readonly DateTime _LastTimeNotified;

        public string Name => _Name;
        public DateTime LastTimeNotified => _LastTimeNotified;

        public FeatureFeedbackEntry(string name, DateTime lastTimeNotified)
        {
            _Name = name;
            _LastTimeNotified = lastTimeNotified;
        }
    }
}
