using System.Collections.Generic;
using Newtonsoft.Json;

namespace Calvelix.API.Analytics.Models;

/// <summary>
/// This holds one analytics record per VPN session. JSON keys come only from the JsonProperty
/// attributes, so renaming a C# property leaves the wire format unchanged, while editing an
/// attribute changes it. Event counts are plain int: they default to 0 and are always written.
/// Timestamps are long? in Unix time, and null means the event never happened. Durations are int?
/// in milliseconds, so a total is limited to 2,147,483,647 ms, about 24.8 days, before overflowing.
/// The event lists start as empty lists, so events can be added without a null check and an
/// untouched list serializes as []. A freshly constructed record has IsIncomplete set to true.
/// </summary>
public class VpnSessionAnalytics : SessionAnalytics
{
    /// <summary>
    /// This is the user's preferred protocol. The protocol actually used is reported separately
    /// under connected_protocol, so the two can differ.
    /// </summary>
    [JsonProperty("session_protocol_preference")]
    public string Protocol { get; set; }
    
    /// <summary>
    /// The feature flags are bool?, so null (not known) is distinct from false (off). The same
    /// holds for the other session_ flags below.
    /// </summary>
    [JsonProperty("session_noborders")]
    public bool? IsNoBordersEnabled { get; set; }
    
    [JsonProperty("session_cleanweb")]
    public bool? IsCleanWebEnabled { get; set; }
    
    [JsonProperty("session_killswitch")]
    public bool? IsKillSwitchEnabled { get; set; }
    
    /// <summary>
    /// Unlike the flags, these three counts are non-nullable. They cannot be absent and report 0
    /// when never set.
    /// </summary>
    [JsonProperty("session_bypass_app_count")]
    public int BypassAppCount { get; set; }
    
    [JsonProperty("session_route_app_count")]
    public int RouteAppCount { get; set; }
    
    [JsonProperty("session_bypass_address_count")]
    public int BypassAddressCount { get; set; }
    
    [JsonProperty("session_invisible_on_lan")]
    public bool? IsInvisibleOnLan { get; set; }
    
    [JsonProperty("session_sdn_unit")] 
    public string SdnUnit { get; set; }
    
    [JsonProperty("session_quantum_proof")]
    public bool? IsQuantumProofEnabled { get; set; }
    
    [JsonProperty("session_webcontentblocker")]
    public bool? IsWebContentBlockerEnabled { get; set; }
    
    /// <summary>
    /// The property is named Platform, but the key is app_name; consumers read the key.
    /// </summary>
    [JsonProperty("app_name")]
    public string Platform { get; set; }
    
    [JsonProperty("app_version")]
    public string Version { get; set; }
    
    [JsonProperty("app_language")]
    public string Language { get; set; }
    
    /// <summary>
    /// This is serialized as a nested JSON object and written as null when unset.
    /// </summary>
    [JsonProperty("app_debug_data")]
    public DebugData DebugData { get; set; }
    
    /// <summary>
    /// Restricted state is stored once for session start and once for session end. A change during
    /// the session shows up only as a difference between the two objects.
    /// </summary>
    [JsonProperty("app_restricted_state_session_start")]
    public RestrictedStateAnalytics RestrictedStateAtSessionStart { get; set; }
    
    [JsonProperty("app_restricted_state_session_end")]
    public RestrictedStateAnalytics RestrictedStateAtSessionEnd { get; set; }
    
    [JsonProperty("device_brand")]
    public string DeviceBrand { get; set; }
    
    [JsonProperty("device_model")]
    public string DeviceModel { get; set; }
    
    [JsonProperty("device_os_version")]
    public string DeviceOsVersion { get; set; }
    
    /// <summary>
    /// The source_ fields describe where the client connects from. source_restricted is a separate
    /// flag from the two app_restricted_state objects.
    /// </summary>
    [JsonProperty("source_country_code")]
    public string CountryCode { get; set; }
    
    [JsonProperty("source_region")]
    public string CountryRegion { get; set; }
    
    [JsonProperty("source_city")]
    public string City { get; set; }
    
    [JsonProperty("source_isp")]
    public string Isp { get; set; }
    
    [JsonProperty("source_restricted")]
    public bool? IsRestricted { get; set; }
    
    /// <summary>
    /// Entry and exit are recorded as separate sets of country, location, hostname and IP. Nothing
    /// here forces them to differ, and either set may be partly filled.
    /// </summary>
    [JsonProperty("vpn_entry_country_code")]
    public string EntryCountryCode { get; set; }
    
    [JsonProperty("vpn_entry_location_name")]
    public string EntryLocationName { get; set; }
    
    [JsonProperty("vpn_entry_server_hostname")]
    public string EntryServerHostname { get; set; }
    
    /// <summary>
    /// Server IPs and hostnames are plain strings with no format check, so whatever the caller sets
    /// is serialized verbatim.
    /// </summary>
    [JsonProperty("vpn_entry_server_ip")]
    public string EntryServerIp { get; set; }
    
    [JsonProperty("vpn_exit_country_code")]
    public string ExitCountryCode { get; set; }
    
    [JsonProperty("vpn_exit_location_name")]
    public string ExitLocationName { get; set; }
    
    [JsonProperty("vpn_exit_server_hostname")]
    public string ExitServerHostname { get; set; }
    
    /// <summary>
    /// The exit IP is independent of the IPs recorded for connection attempts and unexpected
    /// disconnects below. Each of those is set by its own code path.
    /// </summary>
    [JsonProperty("vpn_exit_server_ip")]
    public string ExitServerIp { get; set; }
    
    /// <summary>
    /// At what time in Unix time did the first "intent to connect" to each unique server (by IP) per the session happen.
    /// </summary>
    [JsonProperty("connect_intent_ts")]
    public long? ConnectionStartUnix { get; set; }

    /// <summary>
    /// User action or APP action.
    /// </summary>
    [JsonProperty("connect_intent_trigger")]
    public string ConnectionTrigger { get; set; }
    
    /// <summary>
    /// At what time in Unix time did the first successful connection to each unique server (by IP) per session happen.
    /// </summary>
    [JsonProperty("connected_ts")]
    public long? ConnectedUnix { get; set; }
    
    /// <summary>
    /// VPN Protocol preferable by the user.
    /// </summary>
    [JsonProperty("connected_protocol")]
    public string ConnectedProtocol { get; set; }
    
    /// <summary>
    /// the time when the user started to cancel the VPN connection.
    /// </summary>
    [JsonProperty("cancel_intent_ts")]
    public long? ConnectionCancelIntentUnix { get; set; }
    
    /// <summary>
    /// the time when the user's connection was "canceled."
    /// </summary>
    [JsonProperty("canceled_ts")]
    public long? ConnectionCanceledUnix { get; set; }
    
    /// <summary>
    /// this refer to VPN disconnections where there is a loss of the communication channel between the client and the
    /// remote server. How many times have VPN connections unexpectedly disconnected?
    /// </summary>
    [JsonProperty("unexpected_disconnect_event_count")]
    public int UnexpectedDisconnectEventCount { get; set; }

    /// <summary>
    /// the last time when a unique VPN server unexpectedly disconnected, in Unix time. Only for disconnections within the
    /// VPN connection phase (after the encrypted tunnel is established): it can NOT happen if we get a disconnect
    /// event between disconnect/cancel intent and corresponding "diconnected#/cancel# event".
    /// </summary>
    [JsonProperty("unexpected_disconnect_last_ts")]
    public long? LastDisconnectUnix { get; set; }

    /// <summary>
    /// IP of VPN server to which was connected before unexpected disconnect.
    /// </summary>
    [JsonProperty("unexpected_disconnect_last_server_ip")]
    public string LastServerIp { get; set; }
    
    /// <summary>
    /// How many times have VPN connections reconnected after they were unexpectedly disconnected ?
    /// </summary>
    [JsonProperty("reconnect_event_count")]
    public int ReconnectEventCount { get; set; }
    
    /// <summary>
    /// The last time when a unique VPN connection has automatically reconnected, in Unix time
    /// </summary>
    [JsonProperty("reconnect_last_ts")]
    public long? LastReconnectUnix { get; set; }
    
    /// <summary>
    /// What triggered the last reconnection for a unique VPN connection?
    /// </summary>
    [JsonProperty("reconnect_last_reason")]
    public string LastReconnectReason { get; set; }
    
    /// <summary>
    /// How many times was the VPN paused→resumed (as HS send down "connection is down")?
    /// </summary>
    [JsonProperty("exit_location_down_event_count")]
    public int ExitLocationDownEventCount { get; set; }
    
    /// <summary>
    /// The total time spent during all VPN pauses→resumes in the session, in milliseconds.
    /// </summary>
    [JsonProperty("exit_location_down_total_duration")]
    public int? ExitLocationDownTotalDurationInMilliseconds { get; set; }
    
    /// <summary>
    /// The last time when the VPN connection was paused→resumed, in Unix time
    /// </summary>
    [JsonProperty("exit_location_down_last_ts")]
    public long? LastExitLocationDownUnix { get; set; }

    /// <summary>
    /// How many times was the VPN paused→resumed by the user?
    /// </summary>
    [JsonProperty("pause_event_count")]
    public int PauseEventCount { get; set; }
    
    /// <summary>
    /// The total time spent in during all  VPN user pauses→resumes during the session, in milliseconds.
    /// </summary>
    [JsonProperty("pause_total_duration")]
    public int? PauseTotalDurationInMilliseconds { get; set; }
    
    /// <summary>
    /// The last time when the VPN connection was paused→resumed by the user), in Unix time
    /// </summary>
    [JsonProperty("pause_last_ts")]
    public long? LastPauseUnix { get; set; }
    
    /// <summary>
    /// How many times VPN connection IP was instructed to rotate?
    /// </summary>
    [JsonProperty("rotating_ip_event_count")]
    public int RotatingIpEventCount { get; set; }
    
    /// <summary>
    /// How many times VPN server didn’t send an address?
    /// </summary>
    [JsonProperty("rotating_ip_error_count")]
    public int RotatingIpErrorCount { get; set; }
    
    /// <summary>
    /// The last time when the VPN connection IP was instructed to rotate, in Unix time
    /// </summary>
    [JsonProperty("rotating_ip_last_ts")]
    public long? LastRotatingIpUnix { get; set; }
    
    /// <summary>
    /// At what time in Unix time did the first "intent to disconnect" for each VPN session happen.
    /// </summary>
    [JsonProperty("disconnect_intent_ts")]
    public long? DisconnectIntentUnix { get; set; }
    
    /// <summary>
    /// User action or APP action for disconnecting
    /// </summary>
    [JsonProperty("disconnect_intent_trigger")]
    public string DisconnectIntentTrigger { get; set; }
    
    /// <summary>
    /// At what time in Unix time did the VPN session was disconnected for at least a unique VPN server.
    /// </summary>
    [JsonProperty("disconnected_ts")]
    public long? DisconnectedUnix { get; set; }
    
    /// <summary>
    /// How many times have an internet NoNet event occur?
    /// </summary>
    [JsonProperty("nonet_event_count")]
    public int NonetEventCount { get; set; }
    
    /// <summary>
    /// The total duration of NoNet event happened throughout the session, in milliseconds.
    /// </summary>
    [JsonProperty("nonet_total_duration")]
    public int? NonetTotalDurationInMilliseconds { get; set; }
    
    /// <summary>
    /// The last time when NoNet was detected, in Unix time.
    /// </summary>
    [JsonProperty("nonet_last_ts")]
    public long? LastNonetUnix { get; set; }

    /// <summary>
    /// An array of no-net events that occurred throughout the VPN session.
    /// </summary>
    [JsonProperty("nonet_array")]
    public List<NonetEvent> NonetEvents { get; set; } = new List<NonetEvent>();
    
    /// <summary>
    /// How many times an attempt to resolve an IP address for a VPN server was? Result of each try is shown in
    /// dns_* summaries.
    /// </summary>
    [JsonProperty("dns_error_dns_resolution_total_count")]
    public int DnsResolutionTotalCount { get; set; }
    
    /// <summary>
    /// How many times was a DNS IP address resolution unsuccessful?
    /// </summary>
    [JsonProperty("dns_error_dns_resolution_failed_count")]
    public int DnsResolutionFailedCount { get; set; }
    
    /// <summary>
    /// The error code of the last DNS IP address resolution error.
    /// </summary>
    [JsonProperty("dns_error_last_dns_error_code")]
    public string LastDnsErrorCode { get; set; }
    
    /// <summary>
    /// The hostname of the last DNS IP address resolution error.
    /// </summary>
    [JsonProperty("dns_error_last_dns_error_hostname")]
    public string LastDnsErrorHostname { get; set; }
    
    /// <summary>
    /// The protocol of the last DNS IP address resolution error.
    /// </summary>
    [JsonProperty("dns_error_last_dns_error_protocol")]
    public string LastDnsErrorProtocol { get; set; }
    
    /// <summary>
    /// The lastly failed DNS IP address resolution server hostname
    /// </summary>
    [JsonProperty("dns_error_last_dns_error_server")]
    public string LastDnsErrorServer { get; set; }
    
    /// <summary>
    /// The last time a DNS IP address resolution error occurred ?
    /// </summary>
    [JsonProperty("dns_error_last_ts")]
    public long? LastDnsErrorUnix { get; set; }
    
    /// <summary>
    /// How many times has an attempt to establish a VPN connection to a unique server happened.
    /// </summary>
    [JsonProperty("connection_error_vpn_connect_total_count")]
    public int VpnConnectTotalCount { get; set; }
    
    /// <summary>
    /// How many times did a connection attempt fail entirely?
    /// </summary>
    [JsonProperty("connection_error_vpn_connect_failed_count")]
    public int VpnConnectFailedCount { get; set; }
    
    /// <summary>
    /// Error code field for the last VPN connection error.
    /// </summary>
    [JsonProperty("connection_error_last_vpn_error_code")]
    public string LastVpnErrorCode { get; set; }
    
    /// <summary>
    /// IP address of the last unsuccessfully tried server.
    /// </summary>
    [JsonProperty("connection_error_last_vpn_server_ip")]
    public string LastVpnServerIp { get; set; }
    
    /// <summary>
    /// VPN Protocol used in last unsuccessful connection attempt.
    /// </summary>
    [JsonProperty("connection_error_last_vpn_protocol")]
    public string LastVpnProtocol { get; set; }
    
    /// <summary>
    /// the last time when the VPN connection error happened, in Unix time.
    /// </summary>
    [JsonProperty("connection_error_last_ts")]
    public long? LastConnectionErrorUnix { get; set; }
    
    /// <summary>
    /// How many times did the self-heal start throughout the session?
    /// </summary>
    [JsonProperty("self_heal_event_count")]
    public int SelfHealTotalCount { get; set; }
    
    /// <summary>
    /// The last time when a VPN self-heal was performed, in Unix time
    /// </summary>
    [JsonProperty("self_heal_last_ts")]
    public long? LastSelfHealUnix { get; set; }
    
    /// <summary>
    /// How many times did quantum encryption establish?
    /// </summary>
    [JsonProperty("quantum_encryption_established_event_count")]
    public int QuantumEncryptionEstablishedEventCount { get; set; }
    
    /// <summary>
    /// The last time when the quantum encryption was established, in Unix time
    /// </summary>
    [JsonProperty("quantum_encryption_established_last_ts")]
    public long? LastQuantumEncryptionEstablishedUnix { get; set; }
    
    /// <summary>
    /// The first time when the quantum encryption was established, in Unix time
    /// </summary>
    [JsonProperty("quantum_encryption_established_first_ts")]
    public long? FirstQuantumEncryptionEstablishedUnix { get; set; }
    
    /// <summary>
    /// How many times did quantum encryption get disabled?
    /// </summary>
    [JsonProperty("quantum_encryption_disabled_event_count")]
    public int QuantumEncryptionDisabledEventCount { get; set; }
    
    /// <summary>
    /// The total time spent on quantum encryption established, in milliseconds.
    /// </summary>
    [JsonProperty("quantum_encryption_established_total_duration")]
    public int? QuantumEncryptionEstablishedTotalDurationInMilliseconds { get; set; }

    /// <summary>
    /// The array of connection attempts ordered by attempt time in ascending.
    /// </summary>
    [JsonProperty("connection_attempt_array")]
    public List<ConnectionAttempt> ConnectionAttempts { get; set; } = new List<ConnectionAttempt>();
    
    /// <summary>
    /// The array of OS-level events.
    /// </summary>
    [JsonProperty("os_events_array")]
    public List<OsEvent> OsEvents { get; set; } = new List<OsEvent>();
    
    /// <summary>
    /// 'True' record is saved at the session end. False - while online.
    /// </summary>
    [JsonProperty("incomplete_record")]
    public bool IsIncomplete { get; set; } = true;
}
