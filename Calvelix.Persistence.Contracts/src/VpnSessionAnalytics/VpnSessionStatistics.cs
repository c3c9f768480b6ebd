/*
 * Holds one VPN session's analytics as a mutable record: client settings, device and location
 * details, entry and exit servers, event timestamps, counters and nested event lists. It contains
 * no logic, so whatever fills it sets each property directly, and readers must treat nullable
 * values as unset. Timestamps come in two forms: long Unix values for most events, and
 * DateTimeOffset or TimeSpan for the nonet and quantum encryption fields, so comparing across them
 * needs a conversion.
 */
#nullable enable
using System;
using System.Collections.Generic;

namespace Calvelix.Persistence.Contracts.VpnSessionAnalytics;

/// <summary>
/// Being a record, equality compares every property, but the List properties compare by reference.
/// A with expression also copies the list references, so a copy and its source share and mutate the
/// same lists.
/// </summary>
public record VpnSessionStatistics
{
    public string? SessionId { get; set; }
    public string? Protocol { get; set; }
    /// <summary>
    /// Nullable flags use null for a value that was not recorded, which is different from false.
    /// </summary>
    public bool? IsNoBordersEnabled { get; set; }
    public bool? IsCleanWebEnabled { get; set; }
    public bool? IsKillSwitchEnabled { get; set; }
    /// <summary>
    /// Counts are plain ints starting at 0, so an unreported count cannot be told apart from a real
    /// zero.
    /// </summary>
    public int BypassAppCount { get; set; }
    public int RouteAppCount { get; set; }
    public int BypassAddressCount { get; set; }
    public bool? IsInvisibleOnLan { get; set; }
    public string? SdnUnit { get; set; }
    /// <summary>
    /// Unlike the other feature flags, this one is not nullable and defaults to false.
    /// </summary>
    public bool IsQuantumProofEnabled { get; set; }
    public bool? IsWebContentBlockerEnabled { get; set; }
    public string? Platform { get; set; }
    public string? Version { get; set; }
    public string? Language { get; set; }
    public DebugData? DebugData { get; set; }
    public RestrictedStateAnalytics? RestrictedStateAtSessionStart { get; set; }
    public RestrictedStateAnalytics? RestrictedStateAtSessionEnd { get; set; }
    public string? DeviceBrand { get; set; }
    public string? DeviceModel { get; set; }
    public string? DeviceOsVersion { get; set; }
    public DeviceDebugData? DeviceDebugData { get; set; }
    public string? CountryCode { get; set; }
    public string? CountryRegion { get; set; }
    public string? City { get; set; }
    public string? Isp { get; set; }
    public bool? IsRestricted { get; set; }
    public string? EntryCountryCode { get; set; }
    public string? EntryLocationName { get; set; }
    public string? EntryServerHostname { get; set; }
    public string? EntryServerIp { get; set; }
    public string? ExitCountryCode { get; set; }
    public string? ExitLocationName { get; set; }
    public string? ExitServerHostname { get; set; }
    public string? ExitServerIp { get; set; }
    /// <summary>
    /// Each long? Unix timestamp stays null until the matching event is recorded; this type does
    /// not fix the unit.
    /// </summary>
    public long? ConnectionStartUnix { get; set; }
    public string? ConnectionTrigger { get; set; }
    public long? ConnectedUnix { get; set; }
    public string? ConnectedProtocol { get; set; }
    public long? ConnectionCancelIntentUnix { get; set; }
    public long? ConnectionCanceledUnix { get; set; }
    public int UnexpectedDisconnectEventCount { get; set; }
    public long? LastDisconnectUnix { get; set; }
    public string? LastServerIp { get; set; }
    public int ReconnectEventCount { get; set; }
    public long? LastReconnectUnix { get; set; }
    public string? LastReconnectReason { get; set; }
    public int ExitLocationDownEventCount { get; set; }
    /// <summary>
    /// As an int of milliseconds, the total can hold at most 2,147,483,647 ms, about 24.8 days,
    /// before it exceeds the int range.
    /// </summary>
    public int? ExitLocationDownTotalDurationInMilliseconds { get; set; }
    public long? LastExitLocationDownUnix { get; set; }
    public int PauseEventCount { get; set; }
    public int? PauseTotalDurationInMilliseconds { get; set; }
    public long? LastPauseUnix { get; set; }
    public int RotatingIpEventCount { get; set; }
    public int RotatingIpErrorCount { get; set; }
    public long? LastRotatingIpUnix { get; set; }
    public long? DisconnectIntentUnix { get; set; }
    public string? DisconnectIntentTrigger { get; set; }
    public long? DisconnectedUnix { get; set; }
    public int NonetEventCount { get; set; }
    public TimeSpan NonetTotalDuration { get; set; }
    public DateTimeOffset? CurrentNonetStartedAt { get; set; }
    public DateTimeOffset? LastNonetStartedAt { get; set; }
    /// <summary>
    /// Starts as an empty list so readers can enumerate it without a null check, unless a caller
    /// assigns null.
    /// </summary>
    public List<NonetEvent> NonetEvents { get; set; } = new List<NonetEvent>();
    public int DnsResolutionTotalCount { get; set; }
    public int DnsResolutionFailedCount { get; set; }
    public string? LastDnsErrorCode { get; set; }
    public string? LastDnsErrorHostname { get; set; }
    public string? LastDnsErrorProtocol { get; set; }
    public string? LastDnsErrorServer { get; set; }
    public long? LastDnsErrorUnix { get; set; }
    public int VpnConnectTotalCount { get; set; }
    public int VpnConnectFailedCount { get; set; }
    public string? LastVpnErrorCode { get; set; }
    public string? LastVpnServerIp { get; set; }
    public string? LastVpnProtocol { get; set; }
    public long? LastConnectionErrorUnix { get; set; }
    public int SelfHealTotalCount { get; set; }
    public long? LastSelfHealUnix { get; set; }

    public bool IsIncomplete { get; set; } = false;
    public List<ConnectionAttempt> ConnectionAttempts { get; set; } = new List<ConnectionAttempt>();
    public List<OsEvent> OsEvents { get; set; } = new List<OsEvent>();

    public int QuantumEncryptionEstablishedEventCount { get; set; }
    public DateTimeOffset? LastQuantumEncryptionEstablishedOffset { get; set; }
    public DateTimeOffset? FirstQuantumEncryptionEstablishedOffset { get; set; }
    public int QuantumEncryptionDisabledEventCount { get; set; }
    /// <summary>
    /// Kept as a TimeSpan that defaults to zero, unlike the millisecond int totals above.
    /// </summary>
    public TimeSpan QuantumEncryptionEstablishedTotalDuration { get; set; }
}
