namespace Calvelix.Service.Features.VpnConnection.OpenVpn.Options;

/// <summary>
/// Options for OpenVPN library.
/// </summary>
public record OpenVpnOptions
{
    /// <summary>
    /// Constant for configuration section name.
    /// </summary>
    public const string ConfigurationSection = "OpenVpnOptions";

    /// <summary>
    /// Timeout for reconnecting after sleep. Represented by <see cref="TimeSpan"/>.
    /// </summary>
    public required TimeSpan ReconnectAfterSleepTimeout { get; init; }

    /// <summary>
    /// Amount of time to wait after receiving Disconnected state. Represented by <see cref="TimeSpan"/>.
    /// </summary>
    public required TimeSpan DisconnectedStateAwaitTimeout { get; init; }
}
