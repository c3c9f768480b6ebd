/*
 * Immutable message with a session id, analytics label and finish time, all required at creation.
 */
namespace Calvelix.Vpn.VpnSessionStatistics.Messages;

public record AnalyticsSessionBeforeFinished
{
	public required string SessionId { get; init; }

	public required string AnalyticsLabel { get; init; }

	public required DateTimeOffset FinishedAt { get; init; }
}
