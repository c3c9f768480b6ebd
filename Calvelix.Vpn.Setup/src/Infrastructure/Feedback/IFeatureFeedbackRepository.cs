/*
 * Declares async storage, per feature name, of the time of the last feedback notification, read
 * back as a nullable DateTime.
 */
namespace Calvelix.Infrastructure.Feedback
{
    public interface IFeatureFeedbackRepository
    {
        Task<DateTime?> GetLastTimeNotifiedForFeedback(string featureName);
        Task SetLastTimeNotifiedForFeedback(string featureName, DateTime dateTime);
    }
}
