/*
 * Turns persisted VPN session and user rating statistics into the API analytics models through
 * extension methods. The session ToApi copies most fields one to one. It hands nested lists,
 * restricted-state snapshots and debug data to private helpers, chosen by argument type where
 * several overloads share the name ToApi. DateTimeOffset timestamps become Unix milliseconds, and
 * TimeSpan durations become integer milliseconds or seconds, some capped at int.MaxValue. Each
 * call builds new API objects and only reads the source record.
 */
using System;
using System.Linq;
using Calvelix.API.Analytics.Models;
using localModels = Calvelix.Persistence.Contracts.VpnSessionAnalytics;

namespace Calvelix.Vpn.VpnSessionStatistics.Mappers;

public static class VpnStatisticsMapper
{
	/// <summary>
	/// Precondition: ConnectionAttempts and OsEvents must be non-null, because Select throws on a
	/// null source. NonetEvents and both restricted states go through ?., so they stay null when
	/// absent. Nullable offsets such as LastNonetStartedAt map to null or to Unix milliseconds. The
	/// quantum encryption total is rounded by Convert.ToInt32 half to even, so 1500.5 ms becomes
	/// 1500 and 1501.5 ms becomes 1502.
	/// </summary>
	public static VpnSessionAnalytics ToApi(this localModels.VpnSessionStatistics analytics)
	{
		// SessionId is exposed as Id, and DebugData is merged from two separate source objects by
		// BuildDebugDataApi.
		return new VpnSessionAnalytics
		{
			Id = analytics.SessionId,
			BypassAddressCount = analytics.BypassAddressCount,
			BypassAppCount = analytics.BypassAppCount,
			City = analytics.City,
			ConnectedProtocol = analytics.ConnectedProtocol,
			ConnectedUnix = analytics.ConnectedUnix,
			ConnectionAttempts = analytics.ConnectionAttempts.Select(ToApi).ToList(),
			OsEvents = analytics.OsEvents.Select(ToApi).ToList(),
			ConnectionCancelIntentUnix = analytics.ConnectionCancelIntentUnix,
			ConnectionCanceledUnix = analytics.ConnectionCanceledUnix,
			ConnectionStartUnix = analytics.ConnectionStartUnix,
			ConnectionTrigger = analytics.ConnectionTrigger,
			CountryCode = analytics.CountryCode,
			CountryRegion = analytics.CountryRegion,
			DeviceBrand = analytics.DeviceBrand,
			DeviceModel = analytics.DeviceModel,
			DeviceOsVersion = analytics.DeviceOsVersion,
			DisconnectIntentTrigger = analytics.DisconnectIntentTrigger,
			DisconnectIntentUnix = analytics.DisconnectIntentUnix,
			DisconnectedUnix = analytics.DisconnectedUnix,
			DnsResolutionFailedCount = analytics.DnsResolutionFailedCount,
			DnsResolutionTotalCount = analytics.DnsResolutionTotalCount,
			EntryCountryCode = analytics.EntryCountryCode,
			EntryLocationName = analytics.EntryLocationName,
			EntryServerHostname = analytics.EntryServerHostname,
			EntryServerIp = analytics.EntryServerIp,
			ExitCountryCode = analytics.ExitCountryCode,
			ExitLocationDownEventCount = analytics.ExitLocationDownEventCount,
			ExitLocationDownTotalDurationInMilliseconds = analytics.ExitLocationDownTotalDurationInMilliseconds,
			ExitLocationName = analytics.ExitLocationName,
			ExitServerHostname = analytics.ExitServerHostname,
			ExitServerIp = analytics.ExitServerIp,
			IsCleanWebEnabled = analytics.IsCleanWebEnabled,
			IsIncomplete = analytics.IsIncomplete,
			IsInvisibleOnLan = analytics.IsInvisibleOnLan,
			IsKillSwitchEnabled = analytics.IsKillSwitchEnabled,
			IsNoBordersEnabled = analytics.IsNoBordersEnabled,
			IsRestricted = analytics.IsRestricted,
			Isp = analytics.Isp,
			Language = analytics.Language,
			DebugData = BuildDebugDataApi(analytics),
			RestrictedStateAtSessionStart = analytics.RestrictedStateAtSessionStart?.ToApi(),
			RestrictedStateAtSessionEnd = analytics.RestrictedStateAtSessionEnd?.ToApi(),
			LastConnectionErrorUnix = analytics.LastConnectionErrorUnix,
			LastDisconnectUnix = analytics.LastDisconnectUnix,
			LastDnsErrorCode = analytics.LastDnsErrorCode,
			LastDnsErrorHostname = analytics.LastDnsErrorHostname,
			LastDnsErrorProtocol = analytics.LastDnsErrorProtocol,
			LastDnsErrorServer = analytics.LastDnsErrorServer,
			LastDnsErrorUnix = analytics.LastDnsErrorUnix,
			LastExitLocationDownUnix = analytics.LastExitLocationDownUnix,
			LastNonetUnix = analytics.LastNonetStartedAt?.ToUnixTimeMilliseconds(),
			LastPauseUnix = analytics.LastPauseUnix,
			LastReconnectUnix = analytics.LastReconnectUnix,
			LastReconnectReason = analytics.LastReconnectReason,
			LastRotatingIpUnix = analytics.LastRotatingIpUnix,
			LastSelfHealUnix = analytics.LastSelfHealUnix,
			LastServerIp = analytics.LastServerIp,
			LastVpnErrorCode = analytics.LastVpnErrorCode,
			LastVpnProtocol = analytics.LastVpnProtocol,
			LastVpnServerIp = analytics.LastVpnServerIp,
			NonetEventCount = analytics.NonetEventCount,
			NonetTotalDurationInMilliseconds = analytics.NonetTotalDuration.ToApiNonetTotalDuration(),
			NonetEvents = analytics.NonetEvents?.Select(ToApi).ToList(),
			PauseEventCount = analytics.PauseEventCount,
			PauseTotalDurationInMilliseconds = analytics.PauseTotalDurationInMilliseconds,
			Platform = analytics.Platform,
			Protocol = analytics.Protocol,
			ReconnectEventCount = analytics.ReconnectEventCount,
			RotatingIpErrorCount = analytics.RotatingIpErrorCount,
			RotatingIpEventCount = analytics.RotatingIpEventCount,
			RouteAppCount = analytics.RouteAppCount,
			SdnUnit = analytics.SdnUnit,
			SelfHealTotalCount = analytics.SelfHealTotalCount,
			UnexpectedDisconnectEventCount = analytics.UnexpectedDisconnectEventCount,
			Version = analytics.Version,
			VpnConnectFailedCount = analytics.VpnConnectFailedCount,
			VpnConnectTotalCount = analytics.VpnConnectTotalCount,
			QuantumEncryptionEstablishedEventCount = analytics.QuantumEncryptionEstablishedEventCount,
			LastQuantumEncryptionEstablishedUnix = analytics.LastQuantumEncryptionEstablishedOffset?.ToUnixTimeMilliseconds(),
			FirstQuantumEncryptionEstablishedUnix = analytics.FirstQuantumEncryptionEstablishedOffset?.ToUnixTimeMilliseconds(),
			QuantumEncryptionDisabledEventCount = analytics.QuantumEncryptionDisabledEventCount,
			QuantumEncryptionEstablishedTotalDurationInMilliseconds = Convert.ToInt32(
				analytics.QuantumEncryptionEstablishedTotalDuration.TotalMilliseconds),
			IsQuantumProofEnabled = analytics.IsQuantumProofEnabled,
			IsWebContentBlockerEnabled = analytics.IsWebContentBlockerEnabled
		};
	}

	/// <summary>
	/// Copies the rating fields as they are and renames SessionId to Id, matching the session
	/// mapping.
	/// </summary>
	public static UserRatingAnalytics ToApi(this localModels.UserRatingStatistics userRatingAnalytics)
	{
		return new UserRatingAnalytics
		{
			Id = userRatingAnalytics.SessionId,
			EventCount = userRatingAnalytics.EventCount,
			LastUnix = userRatingAnalytics.LastUnix,
			NegativeComment = userRatingAnalytics.NegativeComment,
			NegativeCount = userRatingAnalytics.NegativeCount,
			NegativeReason = userRatingAnalytics.NegativeReason
		};
	}

	/// <summary>
	/// Zero or negative durations report null rather than 0. Positive values are capped at
	/// int.MaxValue before conversion, so a huge span cannot overflow Convert.ToInt32. For example,
	/// 90 seconds gives 90000, TimeSpan.Zero gives null, and 2.5 ms rounds half to even to 2.
	/// </summary>
	private static int? ToApiNonetTotalDuration(this TimeSpan duration)
	{
		return duration <= TimeSpan.Zero ? null : Convert.ToInt32(Math.Min(int.MaxValue, duration.TotalMilliseconds));
	}

	/// <summary>
	/// Used through Select in the session ToApi, so each attempt in the list becomes one API
	/// attempt with the same four values.
	/// </summary>
	private static API.Analytics.Models.ConnectionAttempt ToApi(this localModels.ConnectionAttempt attempt)
	{
		return new API.Analytics.Models.ConnectionAttempt
		{
			Protocol = attempt.Protocol,
			AttemptUnix = attempt.AttemptUnix,
			VpnErrorCode = attempt.VpnErrorCode,
			VpnServerIp = attempt.VpnServerIp
		};
	}

	/// <summary>
	/// Copies the event time and name into a new API OsEvent for each list item.
	/// </summary>
	private static OsEvent ToApi(this localModels.OsEvent osEvent)
	{
		return new OsEvent
		{
			EventUnix = osEvent.EventUnix,
			EventName = osEvent.EventName
		};
	}

	/// <summary>
	/// Copies the blocked-domain and blocked-port flags. Callers reach it only through ?., so a
	/// missing snapshot stays null.
	/// </summary>
	private static RestrictedStateAnalytics ToApi(this localModels.RestrictedStateAnalytics restrictedState)
	{
		return new RestrictedStateAnalytics
		{
			IsDefaultDomainBlocked = restrictedState.IsDefaultDomainBlocked,
			IsWireGuardPortBlocked = restrictedState.IsWireGuardPortBlocked,
			IsOpenVpnTcpPortBlocked = restrictedState.IsOpenVpnTcpPortBlocked,
			IsOpenVpnUdpPortBlocked = restrictedState.IsOpenVpnUdpPortBlocked,
			Is443PortBlocked = restrictedState.Is443PortBlocked,
			Is80PortBlocked = restrictedState.Is80PortBlocked
		};
	}

	/// <summary>
	/// HoursSinceLastUpdate comes from DebugData, and the device fields come from DeviceDebugData.
	/// When either source is null, its numeric fields fall back to 0 and the other fields stay
	/// null.
	/// </summary>
	private static DebugData BuildDebugDataApi(this localModels.VpnSessionStatistics analytics)
	{
		return new DebugData
		{
			HoursSinceLastUpdate = analytics.DebugData?.HoursSinceLastUpdate ?? 0,
			DeviceCpu = analytics.DeviceDebugData?.DeviceCpu,
			DeviceNetworkAdapters = analytics.DeviceDebugData?.DeviceNetworkAdapters,
			DeviceRamMegabytes = analytics.DeviceDebugData?.DeviceRamMegabytes ?? 0L,
			DeviceSystemDriveModel = analytics.DeviceDebugData?.DeviceSystemDriveModel
		};
	}

	/// <summary>
	/// The start time becomes Unix milliseconds and the duration whole seconds, capped at
	/// int.MaxValue. Convert rounds half to even, so 90.4 s gives 90 and 2.5 s gives 2.
	/// </summary>
	private static API.Analytics.Models.NonetEvent ToApi(this localModels.NonetEvent nonetEvent)
	{
		return new API.Analytics.Models.NonetEvent
		{
			NonetUnix = nonetEvent.StartedAt.ToUnixTimeMilliseconds(),
			NonetDurationInSeconds = Convert.ToInt32(Math.Min(int.MaxValue, nonetEvent.Duration.TotalSeconds))
		};
	}
}
