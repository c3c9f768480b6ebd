/*
 * Options record, bound from its own-named section at registration, setting the transferred-data
 * refresh interval.
 */
namespace Calvelix.Vpn.Connection.Options;

public record VpnConnectionMetricsDisplayOptions
{
    public const string SectionName = nameof(VpnConnectionMetricsDisplayOptions);

    public required TimeSpan TransferredDataRefreshInterval { get; init; }
}
