namespace Calvelix.Vpn.VpnSessionStatistics.Messages;

/// <summary>
/// A VPN session that was closed by a shutdown; carries that session's id and the shutdown time.
/// </summary>
public record VpnSessionEndedByShutDown
{
	public required Guid SessionId { get; init; }

	public required DateTimeOffset ShutDownAt { get; init; }
}
