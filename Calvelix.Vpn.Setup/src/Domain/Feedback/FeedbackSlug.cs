/*
 * A single-member enum; Feedback is 0 and therefore also its default.
 */
namespace Calvelix.Domain.Feedback
{
    public enum FeedbackSlug
    {
        Feedback,
    }
}
