/*
 * Collects string constants for VPN state analytics. The actions cover pause, disconnect, resume,
 * connect, net-rate, IP rotation errors and exit location, and there is a separate set of labels.
 * The actions are built with nameof, so each value equals its identifier, while the labels are
 * literal lowercase strings. Most actions come in pairs, where the second constant adds a Location
 * suffix.
 */
namespace Calvelix.Domain.Analytics.PauseVpn
{
    public static class VpnStateEvents
    {
        public static class Actions
        {
            /// <summary>
            /// VpnPaused and VpnPausedLocation are distinct values, "VpnPaused" and
            /// "VpnPausedLocation". The paired constants below follow the same pattern.
            /// </summary>
            public const string VpnPaused = nameof(VpnPaused);
            public const string VpnPausedLocation = nameof(VpnPausedLocation);

            public const string VpnDisconnectIntent = nameof(VpnDisconnectIntent);
            public const string VpnDisconnectIntentLocation = nameof(VpnDisconnectIntentLocation);
            public const string VpnDisconnected = nameof(VpnDisconnected);
            public const string VpnDisconnectedLocation = nameof(VpnDisconnectedLocation);

            public const string VpnPauseStopped = nameof(VpnPauseStopped);
            public const string VpnPauseStoppedLocation = nameof(VpnPauseStoppedLocation);
            public const string VpnResumed = nameof(VpnResumed);
            public const string VpnResumedLocation = nameof(VpnResumedLocation);

            public const string VpnConnectIntent = nameof(VpnConnectIntent);
            public const string VpnConnectIntentLocation = nameof(VpnConnectIntentLocation);
            public const string VpnConnectCancel = nameof(VpnConnectCancel);
            public const string VpnConnectCancelLocation = nameof(VpnConnectCancelLocation);
            public const string VpnConnected = nameof(VpnConnected);
            public const string VpnConnectedLocation = nameof(VpnConnectedLocation);
            public const string VpnOn = nameof(VpnOn);
            public const string VpnOnLocation = nameof(VpnOnLocation);

            public const string NoNetRate = nameof(NoNetRate);
            public const string NoNetRateLocation = nameof(NoNetRateLocation);
            /// <summary>
            /// RotatingIpErrors has no Location counterpart, unlike the NoNetRate pair above it.
            /// </summary>
            public const string RotatingIpErrors = nameof(RotatingIpErrors);

            public const string ExitLocationDown = nameof(ExitLocationDown);
            /// <summary>
            /// This one ends in Id rather than Location, giving the value "ExitLocationDownId".
            /// </summary>
            public const string ExitLocationDownId = nameof(ExitLocationDownId);

            public const string VpnPauseAfterDisconnecting = nameof(VpnPauseAfterDisconnecting);
        }

        public static class Labels
        {
            /// <summary>
            /// Label values are hand-written lowercase strings and do not track the constant names.
            /// For example, "notificationhome" has no separator, while "connect_during_pause" uses
            /// underscores.
            /// </summary>
            public const string Home = "home";
            public const string NotificationHome = "notificationhome";
            public const string Pause = "pause";
            public const string ConnectDuringPause = "connect_during_pause";
            public const string ConnectAfterPause = "connect_after_pause";
        }
    }
}
