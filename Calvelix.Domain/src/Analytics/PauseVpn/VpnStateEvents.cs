/*
 * Names the VPN state analytics actions and labels. Every value except Labels.Vpn comes from
 * nameof, so each of those strings equals its member name. Most actions come in pairs of a base
 * name and a Location variant, such as VpnPaused and VpnPausedLocation.
 */
namespace Calvelix.Domain.Analytics.PauseVpn;

public static class VpnStateEvents 
{
    public static class Actions
    {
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
        /// <summary>
        /// NoNetRate and NoNetRateLocation complete the ten base/Location pairs. The actions after
        /// them stand alone, and ExitLocationDown has an Id variant instead of a Location variant.
        /// </summary>
        public const string NoNetRate = nameof(NoNetRate);
        public const string NoNetRateLocation = nameof(NoNetRateLocation);
        public const string RotatingIpErrors = nameof(RotatingIpErrors);
        public const string ExitLocationDown = nameof(ExitLocationDown);
        public const string ExitLocationDownId = nameof(ExitLocationDownId);
        public const string VpnPauseAfterDisconnecting = nameof(VpnPauseAfterDisconnecting);
    }

    public static class Labels
    {
        /// <summary>
        /// A literal "vpn", the same text as SettingsAnalyticsEvents.Actions.Vpn. PauseVpnError is
        /// the only other label.
        /// </summary>
        public const string Vpn = "vpn";
        public const string PauseVpnError = nameof(PauseVpnError);
    }
}
