/*
 * Feature-rating action and labels; the label values match
 * FeedbackFeatureNames.Antivirus.WebcamProtection and ScheduledScan.
 */
namespace Calvelix.Domain.Analytics.EventsParameters;

public static class FeatureFeedbackEvents
{
    public const string FeatureRating = nameof(FeatureRating);

    public static class Labels
    {
        public const string WebcamProtection = nameof(WebcamProtection);
        public const string ScheduledScan = nameof(ScheduledScan);
    }
}
