/*
 * Defines the reasons a VPN connection change can be recorded with, each tagged with an EnumMember
 * text. Serializers that honour EnumMember write that text instead of the member name, so renaming
 * a member is harmless on the wire, but editing a Value string changes what is sent and read.
 * Numeric values come from declaration order, so the position of each member also matters wherever
 * the number is stored or compared.
 */
using System.Runtime.Serialization;

namespace Calvelix.ServiceContracts.VpnConnection.Models;

public enum ConnectionChangeIntent
{
    /// <summary>
    /// Unknown is pinned to 0, which makes it the value of default(ConnectionChangeIntent) and of
    /// any unset field of this type.
    /// </summary>
    [EnumMember(Value = "Unknown")]
    Unknown = 0,

    /// <summary>
    /// Members after Unknown take implicit numbers, each one above the member before it: Logout is
    /// 1 and ShutDown is 2. Inserting a member here shifts every later number, so new members
    /// belong at the end.
    /// </summary>
    [EnumMember(Value = "Logout")]
    Logout,

    /// <summary>
    /// Several of these earlier texts contain spaces and wording that differ from the member name:
    /// ShutDown is sent as "Shut down". Mapping code that matches on text must use the Value
    /// string, not nameof.
    /// </summary>
    [EnumMember(Value = "Shut down")]
    ShutDown,

    [EnumMember(Value = "Reconnect after Shut down")]
    ReconnectAfterShutDown,

    [EnumMember(Value = "Manual reconnect after Shut down")]
    ManualReconnectAfterShutDown,

    [EnumMember(Value = "Reconnect on service recovery")]
    ReconnectOnServiceRecovery,

    [EnumMember(Value = "Manual reconnect on service recovery")]
    ManualReconnectOnServiceRecovery,

    [EnumMember(Value = "Reconnect after unexpected Disconnect")]
    ReconnectAfterUnexpectedDisconnect,

    [EnumMember(Value = "Reconnect manually after unexpected Disconnect")]
    ReconnectManuallyAfterUnexpectedDisconnect,

    [EnumMember(Value = "Reconnect after Protocol change")]
    ReconnectAfterProtocolChange,

    [EnumMember(Value = "Reconnect to optimal after connectivity issues")]
    ReconnectToOptimalAfterConnectivityIssues,

    [EnumMember(Value = "Reconnect to current after connectivity issues")]
    ReconnectToCurrentAfterConnectivityIssues,

    [EnumMember(Value = "Reconnect on connection recovery")]
    ReconnectOnConnectionRecovery,

    [EnumMember(Value = "Reconnect automatically on connection recovery")]
    ReconnectAutomaticallyOnConnectionRecovery,

    /// <summary>
    /// The ReconnectToRecent group runs from 14 for the VPN error to 23 for the Wireguard service
    /// error, with the OpenVPN cases at 16 to 18 and the Wireguard cases at 19 to 23.
    /// </summary>
    [EnumMember(Value = "Reconnect to recent on VPN error")]
    ReconnectToRecentOnVpnError,

    [EnumMember(Value = "Reconnect to recent on Authorization error")]
    ReconnectToRecentOnAuthorizationError,

    [EnumMember(Value = "Reconnect to recent on Open VPN Netsh error")]
    ReconnectToRecentOnOpenVpnNetshError,

    [EnumMember(Value = "Reconnect to recent on Open VPN Timeout error")]
    ReconnectToRecentOnOpenVpnTimeoutError,

    [EnumMember(Value = "Reconnect to recent on Open VPN Connected with error")]
    ReconnectToRecentOnOpenVpnConnectedWithError,

    [EnumMember(Value = "Reconnect to recent on Wireguard Network adapter error")]
    ReconnectToRecentOnWireguardNetworkAdapterError,

    [EnumMember(Value = "Reconnect to recent on Wireguard Ping after connection failed error")]
    ReconnectToRecentOnWireguardPingAfterConnectionFailedError,

    [EnumMember(Value = "Reconnect to recent on Wireguard Phantom device error")]
    ReconnectToRecentOnWireguardPhantomDeviceError,

    [EnumMember(Value = "Reconnect to recent on Wireguard Configuration error")]
    ReconnectToRecentOnWireguardConfigurationError,

    [EnumMember(Value = "Reconnect to recent on Wireguard Service error")]
    ReconnectToRecentOnWireguardServiceError,

    [EnumMember(Value = "Reconnect on self heal")]
    ReconnectOnSelfHeal,

    [EnumMember(Value = "Connection test")]
    ConnectionTest,

    [EnumMember(Value = "Auth error")]
    AuthError,

    [EnumMember(Value = "Location error")]
    LocationError,

    [EnumMember(Value = "App update")]
    AppUpdate,
    
    [EnumMember(Value = "App close")]
    AppClose,

    /// <summary>
    /// From QuickConnect, numbered 30, to the end, each Value string is spelled exactly like its
    /// member name.
    /// </summary>
    [EnumMember(Value = "QuickConnect")]
    QuickConnect,

    [EnumMember(Value = "OnboardingTimeout")]
    OnboardingTimeout,

    [EnumMember(Value = "ManualConnection")]
    ManualConnection,

    [EnumMember(Value = "SpeedTest")]
    SpeedTest,

    [EnumMember(Value = "DisconnectBeforeExit")]
    DisconnectBeforeExit,

    [EnumMember(Value = "AutoConnect")]
    AutoConnect,

    [EnumMember(Value = "ConnectAfterSleep")]
    ConnectAfterSleep,

    [EnumMember(Value = "ReconnectAfterServiceRestart")]
    ReconnectAfterServiceRestart,

    [EnumMember(Value = "ConfigurationChange")]
    ConfigurationChange,

    [EnumMember(Value = "Tray")]
    Tray,

    [EnumMember(Value = "CustomLocation")]
    CustomLocation,

    [EnumMember(Value = "ConnectFromLocationList")]
    ConnectFromLocationList,

    [EnumMember(Value = "ConnectFromSearch")]
    ConnectFromSearch,

    [EnumMember(Value = "ConnectFromFastest")]
    ConnectFromFastest,

    [EnumMember(Value = "ConnectFromNearest")]
    ConnectFromNearest,

    [EnumMember(Value = "ConnectFromFavorites")]
    ConnectFromFavorites,

    [EnumMember(Value = "MultiHop")]
    MultiHop,

    [EnumMember(Value = "DynamicMultiHop")]
    DynamicMultiHop,
    
    [EnumMember(Value = "RecentLocation")]
    RecentLocation,

    [EnumMember(Value = "TrayPopup")]
    TrayPopup,

    [EnumMember(Value = "Home")]
    Home,

    [EnumMember(Value = "NotificationHome")]
    NotificationHome,

    [EnumMember(Value = "Pause")]
    Pause,

    [EnumMember(Value = "ConnectAfterPause")]
    ConnectAfterPause,

    [EnumMember(Value = "ConnectDuringPause")]
    ConnectDuringPause,

    [EnumMember(Value = "DisconnectDuringPause")]
    DisconnectDuringPause,
    
    [EnumMember(Value = "LocationTypeMultiHop")]
    LocationTypeMultiHop,

    [EnumMember(Value = "LocationTypeStaticIp")]
    LocationTypeStaticIp,
    
    [EnumMember(Value = "LocationTypeMultiport")]
    LocationTypeMultiport,
    
    [EnumMember(Value = "LocationTypeGeneral")]
    LocationTypeGeneral,

    /// <summary>
    /// As the last member, with no trailing comma, this takes the value 60. Any new member added
    /// after it needs a comma here and gets 61.
    /// </summary>
    [EnumMember(Value = "ConnectFromExpandedCountry")]
    ConnectFromExpandedCountry
}
