/*
 * Action and label strings for the unsecure network prompt. They cover when it is shown or closed
 * and whether it leads to connecting, turning on auto-connect, waiting, or never showing again.
 */
namespace Calvelix.Domain.Analytics.EventsParameters
{
    public static class NetworkEvents
    {
        public static class Actions
        {
            /// <summary>
            /// This is the only action here; the prompt's other outcomes exist only as labels.
            /// </summary>
            public const string UnsecureNetworkDetectedDisconnected = "UnsecureNetworkDetectedDisconnected";
        }

        public static class Labels
        {
            public const string UnsecureNetworkDetected = "UnsecureNetworkDetected";
            public const string UnsecureNetworkDetectedClose = "UnsecureNetworkDetectedClose";
            public const string UnsecureNetworkDetectedConnect = "UnsecureNetworkDetectedConnect";
            public const string Close = "Close";
            public const string TurnOnAutoConnect = "TurnOnAutoConnect";
            public const string MaybeLater = "MaybeLater";
            public const string DontShowAgain = "DontShowAgain";
        }
    }
}
