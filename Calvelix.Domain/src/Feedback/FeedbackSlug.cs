/*
 * Holds a single feedback slug, Feedback.
 */
namespace Calvelix.Domain.Feedback;

public enum FeedbackSlug
{
    Feedback
}
