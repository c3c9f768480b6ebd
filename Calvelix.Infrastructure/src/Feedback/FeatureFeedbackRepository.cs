/*
 * Reads and writes, per feature name, the last time the user was notified about giving feedback
 * for that feature, using the user settings storage.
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
            var feedback = await _storage.GetFeatureFeedback(featureName);
            // Null when the storage holds no entry for this feature.
            return feedback?.LastTimeNotified;
        }

        public async Task SetLastTimeNotifiedForFeedback(string featureName, DateTime dateTime)
        {
            var entry = new FeatureFeedbackEntry(featureName, dateTime);
            await _storage.Save(entry);
        }
    }
}
