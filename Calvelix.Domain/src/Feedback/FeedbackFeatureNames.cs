/*
 * Antivirus feature names for feedback, with AllFeatures listing them.
 */
namespace Calvelix.Domain.Feedback;

public static class FeedbackFeatureNames
{
    public static class Antivirus
    {
        public const string WebcamProtection = nameof(WebcamProtection);
        public const string ScheduledScan = nameof(ScheduledScan);
        public const string RealtimeProtection = nameof(RealtimeProtection);
        public const string NetProtection = "WebProtection";

        public static string[] AllFeatures {
            // Each get reflects over the public fields of Antivirus, so a new const is included
            // automatically. Every such field must hold a string for the cast to succeed, and
            // GetFields does not guarantee any order.
            get =>
                typeof(Antivirus).GetFields()
                    .Select(f => (string)f.GetValue(null))
                    .ToArray();
        }
    }
}
