/*
 * Holds the settings action "vpn" and its labels. The labels for warnings and failed toggles are
 * PascalCase values from nameof; the notification switch labels are snake_case literals.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.VpnEvents;

public static class SettingsAnalyticsEvents
{
    public static class Actions
    {
        /// <summary>
        /// This is the same text as VpnStateEvents.Labels.Vpn, but here it is used as an action
        /// rather than a label.
        /// </summary>
        public const string Vpn = "vpn";
    }

    public static class Labels
    {
        public const string LogoutWarning = nameof(LogoutWarning);
        public const string ReferAFriendUnavailable = nameof(ReferAFriendUnavailable);
        public const string StartWithOsToggleFailed = nameof(StartWithOsToggleFailed);
        public const string DisableRestrictedMode = nameof(DisableRestrictedMode);
        public const string VisibilityOnLanToggleFailed = nameof(VisibilityOnLanToggleFailed);
        
        /// <summary>
        /// The six notification labels form off/on pairs for three notification kinds: unsecure
        /// networks detected, trusted network joined and VPN auto-connected.
        /// </summary>
        public const string NotificationsOffUnsecureNetworksDetected = "notifications_off_unsecure_networks_detected";
        public const string NotificationsOnUnsecureNetworksDetected = "notifications_on_unsecure_networks_detected";
        public const string NotificationsOffTrustedNetworkJoined = "notifications_off_trusted_network_joined";
        public const string NotificationsOnTrustedNetworkJoined = "notifications_on_trusted_network_joined";
        public const string NotificationsOffVpnAutoConnected = "notifications_off_vpn_auto_connected";
        public const string NotificationsOnVpnAutoConnected = "notifications_on_vpn_auto_connected";
    }
}
