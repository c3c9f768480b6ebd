/*
 * Lists the reasons a VPN connection can be opened, closed or changed. Each member carries a
 * DescriptionAttribute whose text is its string form for analytics, and System.ComponentModel is
 * imported for that attribute. No member has an explicit number, so each takes its position as its
 * value, starting at Unknown = 0; inserting a member in the middle renumbers every member after
 * it. Several description strings have the same text as ConnectionEvents.Labels constants
 * (quick_connect, auto_connect, recent_location, multi_hop, custom_location, app-update,
 * app_close), so a change to one of them here must be matched there.
 */
using System.ComponentModel;

namespace Calvelix.Domain.Analytics.EventsParameters.VpnEvents;

/// <summary>
/// The strings carry the description text, not the member name. For example, ReconnectAfterShutDown
/// gives connection_renew, and ReconnectToRecentOnWireguardNetworkAdapterError gives
/// reconnect_to_recent_on_wg_network_adapter_error. When tracing a reported value, search for the
/// string rather than the member name.
/// </summary>
public enum ConnectionChangeIntent
{
    /// <summary>
    /// Unknown is the first member, so it is default(ConnectionChangeIntent): the value an unset
    /// field of this type holds.
    /// </summary>
    [Description("")] Unknown,
    [Description("logout")] Logout,
    [Description("shut_down")] ShutDown,
    [Description("connection_renew")] ReconnectAfterShutDown,
    [Description("manual_connection_renew")] ManualReconnectAfterShutDown,
    [Description("reconnect_after_unexpected_disconnect")] ReconnectAfterUnexpectedDisconnect,
    [Description("reconnect_manually_after_unexpected_disconnect")] ReconnectManuallyAfterUnexpectedDisconnect,
    [Description("reconnect_after_protocol_change")] ReconnectAfterProtocolChange,
    [Description("reconnect_to_optimal_after_connectivity_issues")] ReconnectToOptimalAfterConnectivityIssues,
    [Description("reconnect_to_current_after_connectivity_issues")] ReconnectToCurrentAfterConnectivityIssues,
    [Description("reconnect_on_connection_recovery")] ReconnectOnConnectionRecovery,
    [Description("reconnect_on_service_recovery")] ReconnectOnServiceRecovery,
    [Description("manual_reconnect_on_service_recovery")] ManualReconnectOnServiceRecovery,
    [Description("reconnect_automatically_on_connection_recovery")] ReconnectAutomaticallyOnConnectionRecovery,
    /// <summary>
    /// The ReconnectToRecentOn members split reconnects to the recent location by error source: a
    /// general VPN error, an authorization error, three OpenVPN errors (netsh, timeout, connected
    /// with error) and five WireGuard errors, which are abbreviated wg in their strings.
    /// </summary>
    [Description("reconnect_to_recent_on_vpn_error")] ReconnectToRecentOnVpnError,
    [Description("reconnect_to_recent_on_authorization_error")] ReconnectToRecentOnAuthorizationError,
    [Description("reconnect_to_recent_on_open_vpn_netsh_error")] ReconnectToRecentOnOpenVpnNetshError,
    [Description("reconnect_to_recent_on_open_vpn_timeout_error")] ReconnectToRecentOnOpenVpnTimeoutError,
    [Description("reconnect_to_recent_on_open_vpn_connected_with_error")] ReconnectToRecentOnOpenVpnConnectedWithError,
    [Description("reconnect_to_recent_on_wg_network_adapter_error")] ReconnectToRecentOnWireguardNetworkAdapterError,
    [Description("reconnect_to_recent_on_wg_ping_after_connection_failed_error")] ReconnectToRecentOnWireguardPingAfterConnectionFailedError,
    [Description("reconnect_to_recent_on_wg_phantom_device_error")] ReconnectToRecentOnWireguardPhantomDeviceError,
    [Description("reconnect_to_recent_on_wg_configuration_error")] ReconnectToRecentOnWireguardConfigurationError,
    [Description("reconnect_to_recent_on_wg_service_error")] ReconnectToRecentOnWireguardServiceError,
    [Description("reconnect_on_self_heal")] ReconnectOnSelfHeal,
    [Description("connection_test")] ConnectionTest,
    [Description("auth_error")] AuthError,
    [Description("location_error")] LocationError,
    /// <summary>
    /// The strings do not follow one format: app-update uses a hyphen, Tray is capitalised, and
    /// traypopup and notificationhome are run together. Anything that compares them must use the
    /// exact text.
    /// </summary>
    [Description("app-update")] AppUpdate,
    [Description("app_close")] AppClose,
    [Description("quick_connect")] QuickConnect,
    [Description("onboarding_timeout")] OnboardingTimeout,
    [Description("manual_connection")] ManualConnection,
    [Description("manual_connection_disconnect_on_recovery")] ManualConnectionDisconnectOnRecovery,
    [Description("speed_test")] SpeedTest,
    [Description("disconnect_before_exit")] DisconnectBeforeExit,
    [Description("auto_connect")] AutoConnect,
    [Description("connect_after_sleep")] ConnectAfterSleep,
    [Description("reconnect_after_service_restart")] ReconnectAfterServiceRestart,
    [Description("configuration_change")] ConfigurationChange,
    [Description("Tray")] Tray,
    [Description("custom_location")] CustomLocation,
    [Description("location_list")] ConnectFromLocationList,
    [Description("fastest_location")] ConnectFromFastest,
    [Description("nearest_country")] ConnectFromNearest,
    [Description("favorite_location")] ConnectFromFavorites,
    [Description("location_search")] ConnectFromSearch,
    [Description("multi_hop")] MultiHop,
    [Description("dynamic_multihop")] DynamicMultiHop,
    [Description("recent_location")] RecentLocation,
    [Description("traypopup")] TrayPopup,
    [Description("home")] Home,
    [Description("notificationhome")] NotificationHome,
    [Description("pause")] Pause,
    [Description("connect_after_pause")] ConnectAfterPause,
    [Description("connect_during_pause")] ConnectDuringPause,
    [Description("disconnect_during_pause")] DisconnectDuringPause,
    /// <summary>
    /// These four members report location-type names in PascalCase. LocationTypeMultiHop gives
    /// "MultiHop", while MultiHop gives "multi_hop"; the two differ only in case and the
    /// underscore, so an exact comparison keeps them apart.
    /// </summary>
    [Description("MultiHop")] LocationTypeMultiHop,
    [Description("StaticIp")] LocationTypeStaticIp,
    [Description("Multiport")] LocationTypeMultiport,
    [Description("Locations")] LocationTypeGeneral,
    [Description("location_list_expand_country")] ConnectFromExpandedCountry,
    [Description("service_running")] ServiceRunning,
    /// <summary>
    /// The connection was changed by a service error code (the app's error dialogs reconnect with
    /// these, see the client's ConnectionChangeIntentMapper).
    /// </summary>
    [Description("change_by_connection_lost")] ChangeByConnectionLost,
    /// <summary>
    /// Each ChangeBy member reports a string with the change_by_ prefix followed by an error
    /// category, ending with change_by_other_error.
    /// </summary>
    [Description("change_by_network_change")] ChangeByNetworkChange,
    [Description("change_by_server_connection_failure")] ChangeByServerConnectionFailure,
    [Description("change_by_server_connection_refusal")] ChangeByServerConnectionRefusal,
    [Description("change_by_api_licence_error")] ChangeByApiLicenceError,
    [Description("change_by_authentication_fail")] ChangeByAuthenticationFail,
    [Description("change_by_kill_switch_error")] ChangeByKillSwitchError,
    [Description("change_by_protocol_error")] ChangeByProtocolError,
    [Description("change_by_technical_network_failure")] ChangeByTechnicalNetworkFailure,
    [Description("change_by_other_error")] ChangeByOtherError
}
