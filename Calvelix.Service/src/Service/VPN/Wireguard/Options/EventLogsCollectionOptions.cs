/*
 * Immutable settings record whose section key equals its type name.
 */
namespace Calvelix.Service.VPN.Wireguard.Options;

public record EventLogsCollectionOptions
{
    public const string ConfigurationSection = nameof(EventLogsCollectionOptions);

    /// <summary>
    /// Defaults to zero when not set during initialization.
    /// </summary>
    public int LogsCountPerError { get; init; }
}
