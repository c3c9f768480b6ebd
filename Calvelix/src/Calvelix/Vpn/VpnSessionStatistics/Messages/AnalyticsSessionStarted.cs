/*
 * Immutable message with a session id, creation time and analytics label, all required at
 * creation.
 */
namespace Calvelix.Vpn.VpnSessionStatistics.Messages;

public record AnalyticsSessionStarted
{
	public required string SessionId { get; init; }

	public required DateTimeOffset CreatedAt { get; init; }

	public required string AnalyticsLabel { get; init; }
}
