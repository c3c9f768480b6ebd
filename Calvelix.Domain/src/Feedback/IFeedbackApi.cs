/*
 * Fetches, sends, rejects and postpones feedback by id, and every call takes a CancellationToken.
 */
namespace Calvelix.Domain.Feedback;

public interface IFeedbackApi
{
    Task<List<FeedbackEntry>> GetFeedbacks(string language, CancellationToken cancellationToken);
    Task SendFeedback(Guid feedbackId, string language, int satisfaction, string answer, bool allowContact, CancellationToken cancellationToken);
    /// <summary>
    /// Unlike SendFeedback, satisfaction here is nullable.
    /// </summary>
    Task RejectFeedback(Guid feedbackId, string language, int? satisfaction, bool allowContact, CancellationToken cancellationToken);
    Task PostponeFeedback(Guid feedbackId, CancellationToken cancellationToken);
}
