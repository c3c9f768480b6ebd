/*
 * Immutable message with a session id, analytics label, finish time and a canceled flag, all
 * required at creation.
 */
namespace Calvelix.Vpn.VpnSessionStatistics.Messages;

public record AnalyticsSessionFinished
{
	public required string SessionId { get; init; }

	public required string AnalyticsLabel { get; init; }

	public required bool IsCanceled { get; init; }

	public required DateTimeOffset FinishedAt { get; init; }
}
