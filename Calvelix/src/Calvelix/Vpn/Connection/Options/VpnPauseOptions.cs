/*
 * Options record whose required pause duration may still be null.
 */
namespace Calvelix.Vpn.Connection.Options;

public record VpnPauseOptions
{
    public const string ConfigSection = nameof(VpnPauseOptions);

    public required TimeSpan? TestPauseDuration { get; init; }
}
