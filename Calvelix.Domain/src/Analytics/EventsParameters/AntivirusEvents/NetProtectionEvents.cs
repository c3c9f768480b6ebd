/*
 * Action and label strings for net-protection analytics.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.AntivirusEvents;

public static class NetProtectionEvents
{
    public static class Actions
    {
        /// <summary>
        /// Literal value WebProtection, not the constant's name; it matches
        /// FeedbackFeatureNames.Antivirus.NetProtection.
        /// </summary>
        public const string NetProtection = "WebProtection";
    }

    public static class Labels
    {
        public const string NetProtectionInitFailedDueToNetwork = nameof(NetProtectionInitFailedDueToNetwork);
        public const string NetProtectionInitFailed = nameof(NetProtectionInitFailed);
        public const string NetProtectionInitFailedMultipleTimes = nameof(NetProtectionInitFailedMultipleTimes);
    }
}
