/*
 * Holds two feature names whose values nameof makes equal to their identifiers.
 */
namespace Calvelix.Domain.Feedback
{
    public static class FeedbackFeatures
    {
        public const string WebcamProtection = nameof(WebcamProtection);
        public const string ScheduledScan = nameof(ScheduledScan);
    }
}
