using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Service.VPN.Wireguard.Options;

/// <summary>
/// Represents the options required for establishing a WireGuard connection.
/// </summary>
public record WireguardConnectionOptions
{
    /// <summary>
    /// Gets or initializes the location for the WireGuard connection.
    /// </summary>
    public required Location Location { get; init; }

    /// <summary>
    /// Gets or initializes the user ID for the WireGuard connection.
    /// </summary>
    public required string UserId { get; init; }

    /// <summary>
    /// Gets or initializes the DNS hosts for the WireGuard connection.
    /// </summary>
    public required string[] DnsHosts { get; init; }

    /// <summary>
    /// Gets or initializes a flag indicating whether post-quantum secure connection is enabled for the WireGuard connection.
    /// </summary>
    public required bool IsPostQuantumSecureEnabled { get; init; }
}
