using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Domain.VPN;

/// <summary>
///     Represents the configuration options for the Vpn service.
/// </summary>
public record VpnServiceOptions
{
    /// <summary>
    ///     Defines the Vpn configuration section which is expected to be present in appsettings.json.
    /// </summary>
    public const string ConfigurationSection = "VpnService";

    /// <summary>
    ///     Gets service name for supervise tool
    /// </summary>
    /// <value>
    ///     The Vpn configuration setting in appsettings.json <c>VpnService</c> section is expected to have a
    ///     non-<see langword="null" /> child property <c>ServiceName</c>.
    ///     Typically, this value equals "PriveLioService"
    /// </value>
    public required string ServiceName { get; init; }
}
