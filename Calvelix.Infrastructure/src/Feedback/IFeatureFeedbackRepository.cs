/*
 * Contract for reading and setting, per feature name, when feedback was last asked for. The read
 * returns a DateTime? that may hold no value.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Feedback;

public interface IFeatureFeedbackRepository
{
    Task<DateTime?> GetLastTimeNotifiedForFeedback(string featureName);
    Task SetLastTimeNotifiedForFeedback(string featureName, DateTime dateTime);
}
