/*
 * Keeps the last-notified time for each feature in user settings storage, wrapping the time in a
 * feature feedback entry keyed by the feature name.
 */
using System;
using System.Threading.Tasks;
using Calvelix.Domain.Feedback;
using Calvelix.Domain.Settings;

namespace Calvelix.Infrastructure.Feedback
{
    public class FeatureFeedbackRepository : IFeatureFeedbackRepository
    {
        private readonly IUserSettingsStorage _storage;

        public FeatureFeedbackRepository(IUserSettingsStorage storage)
        {
            _storage = storage;
        }

        public async Task<DateTime?> GetLastTimeNotifiedForFeedback(string featureName)
        {
            var entry = await _storage.GetFeatureFeedback(featureName);
            // A missing entry yields null instead of throwing, so callers can tell a
            // never-notified feature apart.
            return entry?.LastTimeNotified;
        }

        public async Task SetLastTimeNotifiedForFeedback(string featureName, DateTime dateTime)
        {
            // Each save builds a new entry; whether it replaces an earlier one with the same name
            // is up to the storage.
            var entry = new FeatureFeedbackEntry(featureName, dateTime);
            await _storage.Save(entry);
        }
    }
}
