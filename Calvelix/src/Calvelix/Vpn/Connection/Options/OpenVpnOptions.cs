/*
 * Options record named by its own type; holds the reconnect-after-sleep timeout.
 */
namespace Calvelix.Vpn.Connection.Options;

public record OpenVpnOptions
{
    public const string ConfigSection = nameof(OpenVpnOptions);

    public required TimeSpan ReconnectAfterSleepTimeout { get; init; }
}
