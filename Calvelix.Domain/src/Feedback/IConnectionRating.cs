/*
 * Sends a like or dislike report for a connected server, with optional text, a tag and contact
 * consent, and raises an event when feedback is submitted.
 */
namespace Calvelix.Domain.Feedback;

public interface IConnectionRating
{
    event Action<FeedbackData>? FeedbackSubmitted;
    Task SendReport(bool like, string connectedToServer, string? feedback = null, string? tag = null, bool allowContact = false);
}
