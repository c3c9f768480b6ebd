/*
 * Reads and writes the last notification time for each feature name; a read may return null.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Domain.Feedback
{
    public interface IFeatureFeedbackRepository
    {
        Task<DateTime?> GetLastTimeNotifiedForFeedback(string featureName);

        Task SetLastTimeNotifiedForFeedback(string featureName, DateTime dateTime);
    }
}
