/*
 * Action string for feature-rating events and labels naming the rated feature, either webcam
 * protection or scheduled scan.
 */
namespace Calvelix.Domain.Analytics.EventsParameters
{
    public static class FeatureFeedbackEvents
    {
        public const string FeatureRating = "FeatureRating";

        public static class Labels
        {
            public const string WebcamProtection = "WebcamProtection";
            public const string ScheduledScan = "ScheduledScan";
        }
    }
}
