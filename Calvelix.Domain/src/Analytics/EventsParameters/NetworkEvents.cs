/*
 * Action and label strings for unsecure-network detection analytics, each equal to its constant's
 * name through nameof.
 */
namespace Calvelix.Domain.Analytics.EventsParameters;

public static class NetworkEvents
{
    public static class Actions
    {
        public const string UnsecureNetworkDetectedDisconnected = nameof(UnsecureNetworkDetectedDisconnected);
    }
    public static class Labels
    {
        public const string UnsecureNetworkDetected = nameof(UnsecureNetworkDetected);
        public const string UnsecureNetworkDetectedClose = nameof(UnsecureNetworkDetectedClose);
        public const string UnsecureNetworkDetectedConnect = nameof(UnsecureNetworkDetectedConnect);
        /// <summary>
        /// A separate constant from OnboardingEvents.Labels.Close and
        /// AntivirusReminderEvents.Labels.Close, but it carries the same string.
        /// </summary>
        public const string Close = nameof(Close);
        public const string TurnOnAutoConnect = nameof(TurnOnAutoConnect);
        public const string MaybeLater = nameof(MaybeLater);
        public const string DontShowAgain = nameof(DontShowAgain);
    }
}
