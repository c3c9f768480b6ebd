/*
 * Holds the WireGuard settings bound from the "Wireguard" section, including timeouts, retry
 * counts, pauses, ping hosts and the devcon path.
 */
namespace Calvelix.Service.VPN.Wireguard.Options;

/// <summary>
/// Represents the options for configuring WireGuard.
/// </summary>
public record WireguardOptions
{
    /// <summary>
    /// The registration code binds this record from the configuration section with this name.
    /// </summary>
    public const string ConfigurationSection = "Wireguard";

    public required TimeSpan[] DefaultAvailabilityCheckTimeouts { get; init; }

    public required int DefaultAvailabilityCheckRetryCount { get; init; }

    public required TimeSpan PauseBeforeScStart { get; init; }

    public required TimeSpan ServiceStartTimeout { get; init; }

    public required string DevConPath { get; init; }

    public required bool IsPhantomAdapterDetectionEnabled { get; init; }

    public required TimeSpan ServiceDeletionTimeout { get; init; }

    public required TimeSpan PauseAfterResolveBeforeReconnectToNewServer { get; init; }

    public required string[] PingHosts { get; init; }

    public required string[] HttpPingHosts { get; init; }

    public required int PingRetries { get; init; }

    /// <summary>
    /// Because the property is required, object initializers must still set it; the empty array
    /// remains only when creation bypasses that check.
    /// </summary>
    public required TimeSpan[] PingTimeouts { get; init; } = [];
}
